// Stand-in for Telerik RadControls (not served): the shared client script and style that the
// stand-in controls register once per page (tree, menu, combo, timer and ajax-manager helpers),
// plus small helpers for URLs, content files and HTML attributes.
using System;
using System.Web;
using System.Web.UI;

namespace Telerik.WebControls
{
    internal static class RadScript
    {
        const string Style = @"<style type=""text/css"">
.rm ul{list-style:none;margin:0;padding:0}.rm li{position:relative;white-space:nowrap}
.rmH>ul>li{display:inline-block}.rm a{display:block;padding:2px 8px;text-decoration:none}
.rm li ul{display:none;position:absolute;left:0;top:100%;background:#fff;border:1px solid #999;z-index:100;min-width:120px}
.rm li li ul{left:100%;top:0}.rm li:hover>ul{display:block}.rmDis>a{color:#999;pointer-events:none}
.rmCtx{display:none;position:absolute;background:#fff;border:1px solid #999;z-index:1000}
.rt ul{list-style:none;margin:0 0 0 16px;padding:0}.rt>ul{margin-left:0}.rtSel>a{background:#cde}
.rt a{text-decoration:none}.rtTog{cursor:pointer;display:inline-block;width:12px}
.rts a,.rts span{display:inline-block;padding:2px 10px;border:1px solid #aaa;border-bottom:0;margin-right:2px}
.rts .rtsSel{background:#fff;font-weight:bold}.rts .rtsDis{color:#999}
</style>";

        const string Script = @"<script type=""text/javascript"">
var RadStub = {
 open: null,
 root: function (el) { while (el && !(el.getAttribute && el.getAttribute('data-uid'))) el = el.parentNode; return el; },
 kids: function (li, tag) { for (var c = li.firstChild; c; c = c.nextSibling) if (c.tagName == tag) return c; return null; },
 partial: function (t, a, ids, done) {
  var f = document.forms[0];
  if (!ids || !ids.length || !window.FormData || !window.DOMParser) { __doPostBack(t, a); return; }
  f.__EVENTTARGET.value = t; f.__EVENTARGUMENT.value = a;
  var d = new FormData(f); f.__EVENTTARGET.value = ''; f.__EVENTARGUMENT.value = '';
  var x = new XMLHttpRequest(); x.open('POST', f.action);
  x.onload = function () {
   var doc = new DOMParser().parseFromString(x.responseText, 'text/html');
   var all = ids.concat(['__VIEWSTATE', '__EVENTVALIDATION', '__VIEWSTATEGENERATOR']);
   for (var i = 0; i < all.length; i++) {
    var o = document.getElementById(all[i]), n = doc.getElementById(all[i]);
    if (o && n) { if (o.tagName == 'INPUT' || o.tagName == 'TEXTAREA') o.value = n.value; else o.outerHTML = n.outerHTML; }
   }
   if (done) done();
  };
  x.send(d);
 },
 timer: function (uid, ms, ids, done) {
  setTimeout(function () {
   if (ids && ids.length) RadStub.partial(uid, 'tick', ids, function () { if (done && window[done]) window[done](); RadStub.timer(uid, ms, ids, done); });
   else __doPostBack(uid, 'tick');
  }, ms);
 },
 node: function (li) { var a = RadStub.kids(li, 'A'); return { Value: li.getAttribute('data-v'), Text: a ? (a.textContent || a.innerText) : '', Category: li.getAttribute('data-c'), Index: li.getAttribute('data-i'), Element: li }; },
 sync: function (r) {
  var sel = '', e = [], c = [], L = r.getElementsByTagName('LI');
  for (var k = 0; k < L.length; k++) {
   var li = L[k], i = li.getAttribute('data-i'), ul = RadStub.kids(li, 'UL'), cb = RadStub.kids(li, 'INPUT');
   if (i == null) continue;
   if (/\brtSel\b/.test(li.className)) sel = i;
   if (ul && ul.style.display != 'none') e.push(i);
   if (cb && cb.checked) c.push(i);
  }
  document.getElementById(r.id + '_s').value = sel + '|' + e.join(',') + '|' + c.join(',');
 },
 select: function (r, li) {
  var L = r.getElementsByTagName('LI');
  for (var k = 0; k < L.length; k++) L[k].className = L[k].className.replace(/\s*\brtSel\b/, '');
  li.className += ' rtSel'; RadStub.sync(r);
 },
 click: function (a) {
  var r = RadStub.root(a), li = a.parentNode, b = r.getAttribute('data-before');
  if (r.getAttribute('data-off') == '1') return false;
  if (b && window[b] && window[b](RadStub.node(li)) === false) return false;
  RadStub.select(r, li);
  if (r.getAttribute('data-pb') == '1') { __doPostBack(r.getAttribute('data-uid'), 'c:' + li.getAttribute('data-i')); return false; }
  return a.getAttribute('href') != '#';
 },
 ctx: function (a, e) {
  var r = RadStub.root(a), f = r.getAttribute('data-ctx');
  if (!f || !window[f]) return true;
  RadStub.select(r, a.parentNode); window[f](RadStub.node(a.parentNode), e || window.event);
  return false;
 },
 tog: function (s) {
  var r = RadStub.root(s), li = s.parentNode, ul = RadStub.kids(li, 'UL');
  if (!ul) { __doPostBack(r.getAttribute('data-uid'), 'e:' + li.getAttribute('data-i')); return; }
  var show = ul.style.display == 'none'; ul.style.display = show ? '' : 'none'; s.innerHTML = show ? '&minus;' : '+';
  RadStub.sync(r);
 },
 drag: function (e) { var li = e.target.closest && e.target.closest('li'); if (li) e.dataTransfer.setData('text', li.getAttribute('data-v')); },
 drop: function (e) {
  e.preventDefault();
  var li = e.target.closest && e.target.closest('li'), r = RadStub.root(e.target), s = e.dataTransfer.getData('text');
  if (li && s && s != li.getAttribute('data-v')) window[r.id + '_drop'](s, li.getAttribute('data-v'));
 },
 mi: function (a) {
  var li = a.parentNode, m = RadStub.root(a), f = m.getAttribute('data-click');
  var it = { Text: a.textContent || a.innerText, Value: li.getAttribute('data-v'), Menu: m.id, Element: li };
  RadStub.hide();
  if (f && window[f] && window[f](it) === false) return false;
  if (a.getAttribute('href') != '#') return true;
  if (m.getAttribute('data-pb') == '1') __doPostBack(m.getAttribute('data-uid'), li.getAttribute('data-i'));
  return false;
 },
 show: function (id, e) {
  RadStub.hide(); var m = document.getElementById(id); e = e || window.event;
  m.style.left = (e.pageX || e.clientX) + 'px'; m.style.top = (e.pageY || e.clientY) + 'px'; m.style.display = 'block'; RadStub.open = m;
  if (e.preventDefault) e.preventDefault(); if (e.stopPropagation) e.stopPropagation();
 },
 hide: function () { if (RadStub.open) { RadStub.open.style.display = 'none'; RadStub.open = null; } },
 combo: function (s, f, pb) {
  var i = s.tagName == 'SELECT' ? s.selectedIndex : -1, o = i >= 0 ? s.options[i] : null;
  if (f && window[f]) window[f]({ Text: o ? o.text : s.value, Value: o ? o.getAttribute('data-v') : '', Index: i });
  if (pb) __doPostBack(s.name, '');
 }
};
if (document.addEventListener) document.addEventListener('click', RadStub.hide);
</script>";

        /// <summary>Registers the shared script, style and __doPostBack; call from OnPreRender.</summary>
        internal static void Register(Control control)
        {
            Page page = control.Page;
            if (page == null)
            {
                return;
            }
            page.ClientScript.GetPostBackEventReference(control, "");
            if (!page.ClientScript.IsClientScriptBlockRegistered(typeof(RadScript), "RadStub"))
            {
                page.ClientScript.RegisterClientScriptBlock(typeof(RadScript), "RadStub", Style + Script, false);
            }
        }

        internal static string Js(string s)
        {
            return HttpUtility.JavaScriptStringEncode(s ?? "");
        }

        internal static string Attr(string s)
        {
            return HttpUtility.HtmlAttributeEncode(s ?? "");
        }

        /// <summary>Resolves an app-relative or control-relative URL; absolute ones stay as they are.</summary>
        internal static string Url(Control control, string url)
        {
            if (string.IsNullOrEmpty(url) || url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase) || url.Contains("://"))
            {
                return url;
            }
            return control.ResolveUrl(url);
        }

        /// <summary>Physical path of a content file named relative to the control or the site.</summary>
        internal static string MapPath(Control control, string path)
        {
            if (System.IO.Path.IsPathRooted(path) && System.IO.File.Exists(path))
            {
                return path;
            }
            return HttpContext.Current.Server.MapPath(control.ResolveUrl(path));
        }

        internal static string XmlAttr(System.Xml.XmlElement e, string name)
        {
            return e.HasAttribute(name) ? e.GetAttribute(name) : null;
        }
    }
}
