using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.IO;
using System.Data.SqlClient;
using System.Data;
using TORVINIA.WELTENO.DataStore;
using TORVINIA.WELTENO.Crypt;
using Telerik.WebControls;
using System.Configuration;

/// <summary>
/// License 의 요약 클래스
/// </summary>
public class License
{
    #region License Info

    /// <summary>
    /// Lic 파일에 있는 제품 키에 대한 정보를 표현하는 클래스
    /// </summary>
    public class LicenseInfo
    {
        /// <summary>
        /// 유효한 라이센스인지의 여부
        /// </summary>
        public bool Valid;
        
        /// <summary>
        /// ID
        /// </summary>
        public int ProductID;
        
        /// <summary>
        /// License에 내포된 정보 문자열
        /// </summary>
        public string InfoStr;

        /// <summary>
        /// License의 발급 날짜
        /// </summary>
        public DateTime IssueDate;
        
        /// <summary>
        /// 기본 생성자
        /// </summary>
        public LicenseInfo()
        {
            // A new instance stays invalid with an empty InfoStr until Decode passes its checks.
            // DisplayName, SensorName and PermitCount slice InfoStr, so they are meant only for
            // instances that Decode filled.
            Valid = false;
            ProductID = 0;
            InfoStr = "";
        }

        /// <summary>
        /// License 이름 반환
        /// </summary>
        public string DisplayName
        {
            get
            {
                string dname = "";

                // Characters 2 and 3 of the six-character info string pick the category, so an
                // InfoStr whose middle pair is "01" yields "Windows Sensor". Any pair not listed
                // returns an empty name.
                switch(InfoStr.Substring(2, 2))
                {
                    case "00":
                        dname = "Trial";
                        break;
                    case "01":
                        dname = "Windows Sensor";
                        break;
                    case "02":
                        dname = "Linux Sensor";
                        break;
                    case "03":
                        dname = "ManagedSwitch Sensor";
                        break;
                    case "80":
                        dname = "Device";
                        break;
                    case "90":
                        dname = "User";
                        break;
                }

                return dname;
            }
        }

        /// <summary>
        /// Sensor 이름
        /// </summary>
        public string SensorName
        {
            get
            {
                string sname = "";

                // Uses the same codes as DisplayName but returns short names. These short names
                // are the keys LicenseSummary stores, and AddPermitCount compares them literally
                // against "Device", "User" and "Trial".
                switch (InfoStr.Substring(2, 2))
                {
                    case "00":
                        sname = "Trial";
                        break;
                    case "01":
                        sname = "Windows";
                        break;
                    case "02":
                        sname = "Linux";
                        break;
                    case "03":
                        sname = "ManagedSwitch";
                        break;
                    case "80":
                        sname = "Device";
                        break;
                    case "90":
                        sname = "User";
                        break;
                }

                return sname;
            }
        }

        /// <summary>
        /// 허용 갯수
        /// </summary>
        public int PermitCount
        {
            // Characters 4 and 5 are parsed as a decimal count, so a trailing "25" gives 25.
            // DecodeInfo writes letters for values 10 to 35, and Int32.Parse throws
            // FormatException on such a pair.
            get { return Int32.Parse(InfoStr.Substring(4, 2)); }
        }
    }

    #endregion

    #region License Summary

    /// <summary>
    /// 라이센스 요약 정보
    /// </summary>
    public class LicenseSummary
    {
        /// <summary>
        /// Returned by the indexer for every sensor name, including names never added, but only
        /// while no registered key exists.
        /// </summary>
        const int TRIAL_LICENSE_COUNT = 50;

        /// <summary>
        /// Permit counts keyed by short sensor name, accumulated across all decoded keys.
        /// </summary>
        Dictionary<string, int> _licInfo;
        /// <summary>
        /// Set by any key named "Trial". It only matters while _existRegKey is false.
        /// </summary>
        bool _trialKey;
        /// <summary>
        /// Set by any key that is not a trial key. Once set, trial keys no longer affect lookups.
        /// </summary>
        bool _existRegKey;

        /// <summary>
        /// 기본 생성자
        /// </summary>
        public LicenseSummary()
        {
            _licInfo = new Dictionary<string, int>();
            _existRegKey = false;
            _trialKey = false;
        }

        /// <summary>
        /// 허용 갯수를 반환
        /// </summary>
        /// <param name="sensorName">Sensor 이름</param>
        /// <returns>허용 갯수</returns>
        public int this[string sensorName]
        {
            get
            {
                int permitCount = 0;

                // Registered keys take precedence over trial keys. With one trial key and one
                // Device key of 10, sum["Device"] is 10 and sum["User"] is 0, not 50.
                if (_existRegKey == true)
                {
                    if (_licInfo.TryGetValue(sensorName, out permitCount) == false)
                        return 0;
                    return permitCount;
                }
                else if(_trialKey == true)
                {
                    // A summary holding only trial keys reports 50 for any name, so every check
                    // below allows up to 50.
                    return TRIAL_LICENSE_COUNT;
                }

                return 0;
            }
        }

        /// <summary>
        /// Trial 버전인지의 여부 반환
        /// </summary>
        public bool IsTrial
        {
            get { return _trialKey; }
        }


        /// <summary>
        /// 허용 갯수 추가
        /// </summary>
        /// <param name="sensorName">Sensor 이름</param>
        /// <param name="permitCount">허용 갯수</param>
        public void AddPermitCount(string sensorName, int permitCount)
        {
            Add(sensorName, permitCount);

            // Sensor categories (Windows, Linux, ManagedSwitch, and the empty name from an
            // unmatched code) also add their count to "InetPro". For example, Windows 5 plus Linux
            // 3 gives InetPro 8.
            if (sensorName != "Device" && sensorName != "User" && sensorName != "Trial")
                Add("InetPro", permitCount);

            // Only the literal "Trial" sets the trial flag. Every other name, including an empty
            // one, marks a registered key.
            if (sensorName == "Trial")
                _trialKey = true;
            else
                _existRegKey = true;
        }

        /// <summary>
        /// Adds to the existing total when the name is already present, so two Device keys of 10
        /// and 5 give 15.
        /// </summary>
        private void Add(string sensorName, int permitCount)
        {
            int info = 0;

            if (_licInfo.TryGetValue(sensorName, out info))
            {
                info += permitCount;
                _licInfo[sensorName] = info;
            }
            else
                _licInfo[sensorName] = permitCount;
        }
    }

    #endregion

    #region Member Variables & Methods

    /// <summary>
    /// Passed to Decode as the alphabet shift and also sent as a query value with the activation
    /// request.
    /// </summary>
    const int SHIFTVAL = 15;
    const int PRODUCTID = 235;
    /// <summary>
    /// Keys must be exactly 21 characters, filling the 3 by 7 grid in _setKey.
    /// </summary>
    const int MAX_SERIALKEY_LEN = 21;
    /// <summary>
    /// Length of the info string that DecodeInfo builds from six grid cells.
    /// </summary>
    const int MAX_LICENSEINFO_LEN = 6;
    /// <summary>
    /// Each key character is looked up by its position in this 36-character alphabet. Characters
    /// not in it leave their grid cell at 0.
    /// </summary>
    const string BASE_CHAR_SET = "RLV7I3NFK4D0BH1QAX6GZE95ST8JCPMUY2OW";

    /// <summary>
    /// Scratch grid that Decode recreates and its helpers read. It belongs to the instance, so two
    /// decodes on one License object must not overlap.
    /// </summary>
    int[,] _setKey;

    /// <summary>
    /// The product ID check runs after Decode, so a key that passes every checksum is still marked
    /// invalid when its decoded ID is not PRODUCTID.
    /// </summary>
    public LicenseInfo GetLicenseInfo(string licenseKey)
    {
        LicenseInfo lic = Decode(SHIFTVAL, licenseKey);
        if (lic.ProductID != PRODUCTID)
        {
            lic.Valid = false;
        }
        return lic;
    }

    /// <summary>
    /// 기본 생성자
    /// </summary>
    public License()
    {
    }

    /// <summary>
    /// 라이센스 요약 정보를 반환
    /// </summary>
    /// <returns>라이선스 요약 정보</returns>
    public LicenseSummary GetLicenseSummary()
    {
        // Rebuilds the summary from every stored key on each call. Nothing is cached between
        // calls.
        LicenseSummary sum = new LicenseSummary();
        // Remembers keys already processed, so a key stored twice, even in different letter case,
        // is counted once.
        Dictionary<string, int> alreadyRegKeys = new Dictionary<string, int>();
        SqlConnection sqlConn = new SqlConnection(GlobalConfig.ConnString);
        DataSet licDs = Sosp.LicenseSelectAll(sqlConn);

        // 라이센스 갯수
        foreach (DataRow row in licDs.Tables[0].Rows)
        {
            // Upper-cased before decoding because the alphabet has only uppercase letters and
            // digits, so lowercase characters would not match.
            string regKey = ((string)row["lic_key"]).ToUpper();

            if (!alreadyRegKeys.ContainsKey(regKey))
            {
                LicenseInfo info = GetLicenseInfo(regKey);

                if (info.Valid == true)
                {
                    sum.AddPermitCount(info.SensorName, info.PermitCount);
                }
                // Recorded even when invalid, so a repeated bad key is not decoded again.
                alreadyRegKeys.Add(regKey, 0);
            }
        }
        return sum;
    }

    /// <summary>
    /// 유효한 User 라이센스인지의 여부를 반환
    /// </summary>
    /// <returns>유효한 User 라이센스 여부</returns>
    public bool IsValidUserLicense
    {
        get
        {
            LicenseSummary sum = GetLicenseSummary();
            // This is 50 for a trial-only summary and 0 when registered keys exist but none is a
            // User key.
            int permitCount = sum["User"];

            SqlConnection sqlConn = new SqlConnection(GlobalConfig.ConnString);
            int adminCount = Sosp.WebAdminSelectAllCount(sqlConn);

            // Uses <=, so being exactly at the limit still counts as valid. With a permit of 3 and
            // 3 admins this returns true while CanCreateUser returns false.
            return (adminCount <= permitCount);
        }
    }

    /// <summary>
    /// User 추가가 가능한지의 여부를 반환
    /// </summary>
    /// <returns>User 추가가 가능 여부</returns>
    public bool CanCreateUser
    {
        get
        {
            LicenseSummary sum = GetLicenseSummary();
            int permitCount = sum["User"];

            SqlConnection sqlConn = new SqlConnection(GlobalConfig.ConnString);
            int adminCount = Sosp.WebAdminSelectAllCount(sqlConn);

            // Uses a strict < because one more administrator must still fit within the permit.
            return (adminCount < permitCount);
        }
    }

    /// <summary>
    /// Sensor 추가가 가능한지의 여부를 반환
    /// </summary>
    /// <param name="sensorName">Sensor 이름</param>
    /// <returns>Sensor 추가가 가능 여부</returns>
    public bool CanCreateSensor(string sensorName)
    {
        // 기능 불활성
        return true;
    }

    /// <summary>
    /// 유효한 Sensor 라이센스인지의 여부를 반환
    /// </summary>
    /// <param name="sensorName">Sensor 이름</param>
    /// <returns>유효한 Sensor 라이센스 여부</returns>
    public bool IsValidSensorLicense(string sensorName)
    {
        // The result depends only on the Device permit and the device count.
        return IsValidDeviceLicense();
    }

    /// <summary>
    /// Device 추가가 가능한지의 여부를 반환
    /// </summary>
    /// <returns>Device 추가가 가능 여부</returns>
    public bool CanCreateDevice()
    {
        LicenseSummary sum = GetLicenseSummary();
        int permitCount = sum["Device"];

        SqlConnection sqlConn = new SqlConnection(GlobalConfig.ConnString);
        int deviceCount = Sosp.DeviceSelectCount(sqlConn);

        // Strict comparison: with 10 permitted and 10 devices, no further device can be added.
        return (deviceCount < permitCount);
    }

    /// <summary>
    /// 유효한 Device 라이센스인지의 여부를 반환
    /// </summary>
    /// <returns>유효한 Device 라이센스 여부</returns>
    public bool IsValidDeviceLicense()
    {
        LicenseSummary sum = GetLicenseSummary();
        int permitCount = sum["Device"];

        SqlConnection sqlConn = new SqlConnection(GlobalConfig.ConnString);
        int deviceCount = Sosp.DeviceSelectCount(sqlConn);

        // Inclusive comparison, so a device count equal to the permit is still valid.
        return (deviceCount <= permitCount);
    }

    /// <summary>
    /// 활성화
    /// </summary>
    /// <param name="licenseKey">라이센스 키</param>
    /// <returns>성공 유/무</returns>
    /// <remarks>
    /// 0 : 성공, 2 : network error
    /// </remarks>
    public int Activation(string licenseKey)
    {
        // Stays 0 when the server answers with a status other than OK or the body lacks the
        // "RetVal=" marker. Only a WebException changes it to 2.
        int code = 0;

        // 라이센스 키를 암호화 한다.
        string regKey = CryptLicenseKey.Encrypt(licenseKey);

        // 활성화 URL
        string url = string.Format("http://update.example/activation/activation.asp?st={0}&sk={1}&sv={2}", 
            SHIFTVAL, regKey, GlobalConfig.ApplicationDetailVersion);
        // The key goes out encrypted by CryptLicenseKey, together with the shift value and the
        // detailed application version.
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

        try
        {
            // GetResponse throws WebException for connection failures and for error HTTP statuses,
            // and both map to code 2 below.
            HttpWebResponse resp = (HttpWebResponse)req.GetResponse();

            if (resp.StatusCode == HttpStatusCode.OK)
            {
                Stream stream = resp.GetResponseStream();
                // Only one Read of at most 256 ISO-8859-1 characters is done, so a longer reply is
                // cut off at that point.
                Encoding encode = Encoding.GetEncoding("iso-8859-1");
                StreamReader sr = new StreamReader(stream, encode);
                Char[] buf = new Char[256];

                int count = sr.Read(buf, 0, 256);
                string value = new string(buf, 0, count);

                if (value.IndexOf("RetVal=") != -1)
                {
                    string retVal = "";

                    // Starts at index 7, the length of "RetVal=", wherever the marker actually
                    // sits, and joins every digit that follows. A reply of "RetVal=1" followed by
                    // a line break gives 1.
                    for (int i = 7; i < value.Length; i++)
                    {
                        if (value[i] >= '0' && value[i] <= '9')
                            retVal = retVal + value[i];
                    }
                    code = int.Parse(retVal);
                }

                // Closed only on the OK path. Other statuses leave the response to the garbage
                // collector.
                resp.Close();
            }
        }
        catch (WebException)
        {
            // Network error
            code = 2;
        }

        return code;
    }

    /// <summary>
    /// Returns an invalid LicenseInfo unless the key is exactly 21 characters and every checksum
    /// holds. The product, info and date readers all take their values from _setKey.
    /// </summary>
    private LicenseInfo Decode(int shiftVal, string serialKey)// msp430 serialKey 복화화
    {
        LicenseInfo retVal = new LicenseInfo();

        if (serialKey.Length == MAX_SERIALKEY_LEN)
        {
            // Allocated fresh each time so cells for unmatched characters start at 0 rather than
            // at a previous key's values.
            this._setKey = new int[3, 7];
            TranselateInternal(shiftVal, serialKey);

            if (DecodeIsValid())
            {
                DecodeProductId(out retVal.ProductID);
                DecodeInfo(out retVal.InfoStr);
                DecodeDate(out retVal.IssueDate);

                retVal.Valid = true;
            }
        }
        return retVal;
    }


    private void TranselateInternal(int shiftVal, string serialKey)// BASE_CHAR_SET의 배열 만큼 SHIFTVAL를 이동
    {
        // 문자열에 나온 순서 대로 BASE_CHAR_SET 의 배열 위치 값을 가리키는 주소 돌려줌
        for (int row = 0; row < 3; row++)
        {
            for (int col = 0; col < 7; col++)
            {
                // Row-major layout: character 9 lands in row 1, column 2.
                char ch = serialKey[row * 7 + col];
                for (int cindex = 0; cindex < BASE_CHAR_SET.Length; cindex++)
                {
                    if (ch == BASE_CHAR_SET[cindex])
                    {
                        // Shifts the alphabet position back by shiftVal, and adding the length
                        // keeps the result non-negative. With a shift of 15, position 3 becomes
                        // (36 + 3 - 15) % 36 = 24 and position 20 becomes 41 % 36 = 5.
                        int findex = BASE_CHAR_SET.Length + cindex - shiftVal;
                        findex %= BASE_CHAR_SET.Length;
                        this._setKey[row, col] = findex;
                        break;
                    }
                }
            }
        }
        return;
    }


    private bool DecodeIsValid()// L 캐릭터가 3개의 배열 숫자를 모두 더한 값에 36으로 모듈러 연산 결과를 가지므로 Valid 체크 
    {
        int sum, calc;

        // The last cell of row 2 must equal the sum of the first two columns of all rows, mod 36.
        int chkCode = (this._setKey[0, 0] + this._setKey[0, 1]
            + this._setKey[1, 0] + this._setKey[1, 1]
            + this._setKey[2, 0] + this._setKey[2, 1]) % 36;

        if (this._setKey[2, 6] != chkCode)
        {
            return false;
        }

        // Row 0's first two cells must hold the weighted sum (weights 1, 3, 5, 7, 11) and the
        // plain sum of cells 2 to 6, both mod 36. For cells 1, 2, 3, 4, 5 the weighted sum is 105,
        // giving 33, and the plain sum is 15.
        sum = this._setKey[0, 2] + this._setKey[0, 3] + this._setKey[0, 4] + this._setKey[0, 5] + this._setKey[0, 6];
        calc = this._setKey[0, 2] + this._setKey[0, 3] * 3 + this._setKey[0, 4] * 5 + this._setKey[0, 5] * 7 + this._setKey[0, 6] * 11;

        int a = calc % 36;
        int b = sum % 36;

        if (this._setKey[0, 0] != a || this._setKey[0, 1] != b)
        {
            return false;
        }

        // Same rule as row 0, applied to row 1's cells 2 to 6.
        sum = this._setKey[1, 2] + this._setKey[1, 3] + this._setKey[1, 4] + this._setKey[1, 5] + this._setKey[1, 6];
        calc = this._setKey[1, 2] + this._setKey[1, 3] * 3 + this._setKey[1, 4] * 5 + this._setKey[1, 5] * 7 + this._setKey[1, 6] * 11;

        a = calc % 36;
        b = sum % 36;

        if (this._setKey[1, 0] != a || this._setKey[1, 1] != b)
        {
            return false;
        }

        // Row 2 checks only cells 2 to 5, because cell 6 holds the overall check code tested
        // first.
        sum = this._setKey[2, 2] + this._setKey[2, 3] + this._setKey[2, 4] + this._setKey[2, 5];
        calc = this._setKey[2, 2] + this._setKey[2, 4] * 3 + this._setKey[2, 4] * 5 + this._setKey[2, 5] * 7;

        a = calc % 36;
        b = sum % 36;

        if (this._setKey[2, 0] != a || this._setKey[2, 1] != b)
        {
            return false;
        }

        return true;
    }


    private void DecodeProductId(out int productId)//제품키 ID 
    {
        // Two base-36 digits taken from scattered cells, so [0,4] = 2 and [2,2] = 5 give 77.
        // GetLicenseInfo compares this against PRODUCTID.
        productId = this._setKey[0, 4] * 36 + this._setKey[2, 2];
    }


    private bool DecodeInfo(out string infoStr)// Trial, User, 서버 타입 등이 나옴
    {
        infoStr = "";
        // Gathers six grid cells in this fixed order, and the order becomes the character order of
        // InfoStr.
        int[] infoCode = new int[MAX_LICENSEINFO_LEN];
        infoCode[0] = this._setKey[1, 3];
        infoCode[1] = this._setKey[2, 5];
        infoCode[2] = this._setKey[0, 2];
        infoCode[3] = this._setKey[1, 5];
        infoCode[4] = this._setKey[1, 6];
        infoCode[5] = this._setKey[2, 3];

        // 00 : Trial, 01 : Windows Server, 02 : Linux Server, 80 : Device, 90 : User
        for (int i = 0; i < 6; i++)
        {
            int inChar = infoCode[i];
            // Cell values 0 to 9 become digits and 10 to 35 become letters starting at 'A', so 11
            // becomes 'B'.
            if (inChar >= 0 && inChar < 10)
            {
                infoStr = infoStr + inChar.ToString();
            }
            else if (inChar > 9 && inChar < 36)
            {
                int tmp = 'A' + inChar - 10;
                infoStr = infoStr + Convert.ToChar(tmp);
            }
            else
            {
                return false;
            }
        }
        return true;
    }


    private void DecodeDate(out DateTime issueDate)// 발급 날짜
    {
        // Six cells are read as a base-36 number, most significant first, with multipliers from
        // 36^5 down to 36^0.
        long[] code = new long[6];
        code[0] = this._setKey[0, 3];
        code[1] = this._setKey[0, 5];
        code[2] = this._setKey[1, 2];
        code[3] = this._setKey[0, 6];
        code[4] = this._setKey[1, 4];
        code[5] = this._setKey[2, 4];
        long issueDt = 0;
        issueDt += code[0] * 60466176;
        issueDt += code[1] * 1679616;
        issueDt += code[2] * 46656;
        issueDt += code[3] * 1296;
        issueDt += code[4] * 36;
        issueDt += code[5];

        DateTime st = new DateTime(1970, 1, 1, 0, 0, 0);
        // A TimeSpan tick is 100 ns, so multiplying by 10,000,000 treats issueDt as seconds after
        // the Unix epoch. If only code[5] is 1, the issue date is one second past it.
        issueDate = st + new TimeSpan(issueDt * 10000000);
    }

    #endregion
}

/// <summary>
/// WebUser의 요약 클래스
/// </summary>
public class WebUser
{
    #region Admin Info Class
    /// <summary>
    /// Session key under which CurrentUser caches the AdminInfo.
    /// </summary>
    const string sessionName = "WebUserInfo";

    #region Sub Classes

    /// <summary>
    /// 관리자 정보를 표현 클래스
    /// </summary>
    public class AdminInfo
    {
        /// <summary>
        /// 관리자 역할 열거형
        /// </summary>
        public enum AdminRole
        {
            /// <summary>
            /// Numbering starts at 1 because CurrentUser casts the database role id directly to
            /// this enum. None takes the next value, 4, and is the constructor default.
            /// </summary>
            Admin = 1,
            Manager,
            Viewer,

            None
        }

        /// <summary>
        /// 관리자 모니터링 범위 열거형
        /// </summary>
        public enum MonitorType
        {
            /// <summary>
            /// Starts at 1 for the same direct cast from the database type id. None is 3.
            /// </summary>
            All = 1,
            Own,

            None
        }

        /// <summary>
        /// ID
        /// </summary>
        public int ID;

        /// <summary>
        /// account
        /// </summary>
        public string Account;

        /// <summary>
        /// 이름
        /// </summary>
        public string Name;

        /// <summary>
        /// 관리자 역할
        /// </summary>
        public AdminRole Role;

        /// <summary>
        /// 관리자 역할 이름
        /// </summary>
        public string RoleName;

        /// <summary>
        /// 관리자 모니터링 범위
        /// </summary>
        public MonitorType AdminType;

        /// <summary>
        /// 기본 생성자
        /// </summary>
        public AdminInfo()
        {
            // These defaults are what an account with no database row keeps.
            ID = 0;
            Role = AdminRole.None;
            AdminType = MonitorType.None;
        }
    }
    #endregion

    /// <summary>
    /// 기본 생성자
    /// </summary>
    public WebUser()
    {
    }

    /// <summary>
    /// 현재 로그인 중인 관리자 정보
    /// </summary>
    public static AdminInfo CurrentUser
    {
        get
        {
            HttpContext context = HttpContext.Current;
            // The administrator is loaded from the database once per session and then served from
            // session until ExpireSession clears the entry.
            if (context.Session[sessionName] == null)
            {
                AdminInfo curUser = new AdminInfo();
                string account = context.User.Identity.Name;

                SqlConnection sqlConn = new SqlConnection(GlobalConfig.ConnString);
                DataSet ds = Sosp.WebAdminSelectByAccount(sqlConn, account);

                // When no row matches, a default AdminInfo (ID 0, role None) is still cached, so
                // the account stays unresolved for the rest of the session.
                if (ds.Tables[0].Rows.Count != 0)
                {
                    DataRow row = ds.Tables[0].Rows[0];
                    curUser.ID = (int)row["wa_id"];
                    curUser.Account = account;
                    curUser.Name = (string)row["wa_name"];
                    curUser.Role = (AdminInfo.AdminRole)((int)row["wr_id"]);
                    curUser.RoleName = (string)row["wr_name"];
                    curUser.AdminType = (AdminInfo.MonitorType)((int)row["wt_id"]);
                }

                context.Session[sessionName] = curUser;
                return curUser;
            }
            else
                return (AdminInfo)context.Session[sessionName];
        }
    }

    #endregion

    #region Member Methods
    /// <summary>
    /// 세션을 만료시키는 메소드
    /// </summary>
    public static void ExpireSession()
    {
        HttpContext context = HttpContext.Current;
        // Clearing the entry makes the next CurrentUser call reload from the database, picking up
        // changed names or roles.
        context.Session[sessionName] = null;
    }
    #endregion
}

#region CounterItem

/// <summary>
/// CounterItem의 요약 클래스
/// </summary>
public class CounterItem
{
    #region Member Variables

    /// <summary>
    /// All fields are set once by the constructor, and only _defItem can change afterwards, through
    /// DefItem.
    /// </summary>
    protected string _name;
    protected string _description;
    protected string _itemType;
    protected string _dataType;
    protected string _unit;
    protected string _defItem;
    protected string _groupName;
    #endregion

    #region Public Properties

    /// <summary>
    /// counter item 이름을 반환
    /// </summary>
    public string Name
    {
        get
        {
            return _name;
        }
    }

    /// <summary>
    /// counter item 내용을 반환
    /// </summary>
    public string Description
    {
        get
        {
            return _description;
        }
    }

    /// <summary>
    /// counter item type (1:single, 2:instance)
    /// </summary>
    public string ItemType
    {
        // Kept as the raw string, so callers compare against the text values rather than numbers.
        get
        {
            return _itemType;
        }
    }

    /// <summary>
    /// counter item 자료형
    /// </summary>
    public string DataType
    {
        get
        {
            return _dataType;
        }
    }

    /// <summary>
    /// counter item 단위
    /// </summary>
    public string Unit
    {
        get
        {
            return _unit;
        }
    }

    /// <summary>
    /// counter item 기본 선택 여부
    /// </summary>
    public string DefItem
    {
        get
        {
            return _defItem;
        }
        // The only settable member, letting a caller change the default selection after
        // construction.
        set
        {
            _defItem = value;
        }
    }

    /// <summary>
    /// counter item 그룹 명
    /// </summary>
    public string GroupName
    {
        get
        {
            return _groupName;
        }
    }
    #endregion

    /// <summary>
    /// Stores the arguments as given without validation.
    /// </summary>
    public CounterItem(string name, string desc, string itemType, string dataType, string unit, string defItem, string groupName)
    {
        _name = name;
        _description = desc;
        _itemType = itemType;
        _dataType = dataType;
        _unit = unit;
        _defItem = defItem;
        _groupName = groupName;
    }
}


/// <summary>
/// CounterItem 클래스 리스트
/// </summary>
public class CounterItemList : List<CounterItem>
{
    public CounterItemList()
    {

    }
}
#endregion

/// <summary>
/// XML string을 다루기 쉽도록 조작하는 클래스
/// </summary>
public class AlertParam
{
    /// <summary>
    /// Root &lt;alert&gt; whose first child is the &lt;params name="ToAccounts"&gt; element. Every
    /// method reaches that element through DocumentElement.FirstChild, so it must be the first
    /// child.
    /// </summary>
    protected XmlDocument xml;

    /// <summary>
    /// 기본 생성자
    /// </summary>
    public AlertParam()
    {
        // Starts with an empty recipient list in the shape the other methods expect.
        string xmlData = "<alert><params name=\"ToAccounts\"></params></alert>";
        xml = new XmlDocument();
        xml.LoadXml(xmlData);
    }

    /// <summary>
    /// 생성자 (XML 형식의 string을 인자로 받는 생성자)
    /// </summary>
    /// <param name="xmlData">XML 형식의 string</param>
    public AlertParam(String xmlData)
    {
        xml = new XmlDocument();
        // The supplied XML must put the params element first under the root, or the accessors
        // below work on the wrong node.
        xml.LoadXml(xmlData);
    }


    /// <summary>
    /// ToAccounts 요소를 리스트로 반환
    /// </summary>
    /// <returns>ToAccounts 리스트</returns>
    public XmlNodeList GetToAccounts()
    {
        // Returns the live child list of <param> elements, which reflects later additions and
        // removals.
        return xml.DocumentElement.FirstChild.ChildNodes;
    }


    /// <summary>
    /// 모든 ToAccounts 요소를 제거
    /// </summary>
    public void ResetToAccounts()
    {
        // XmlElement.RemoveAll clears the child <param> elements and also the params element's own
        // attributes.
        xml.DocumentElement.FirstChild.RemoveAll();
    }


    /// <summary>
    /// ToAccounts 리스트에 요소를 추가
    /// </summary>
    /// <param name="account">추가하고자 하는 아이템</param>
    public void AddToAccount(string account)
    {
        // Appends a <param value="..."/> in call order, with no duplicate check.
        XmlNode node = xml.DocumentElement.FirstChild;
        XmlElement newNode = xml.CreateElement("param");
        XmlAttribute attr = xml.CreateAttribute("value");

        attr.Value = account;
        newNode.Attributes.Append(attr);
        node.AppendChild(newNode);
    }

    /// <summary>
    /// XML 형식의 String을 반환
    /// </summary>
    /// <returns>XML 형식의 String을 반환</returns>
    public String GetXmlString()
    {
        // Serializes the current document, including edits made through the other methods.
        return xml.OuterXml;
    }
}

/// <summary>
/// SnmpIO implementation that performs walks through the SnmpComIn component.
/// </summary>
public class SnmpIOInProc : SnmpIO
{
    public SnmpIOInProc()
    {
    }

    public override MibObjects GetWalk(string oid)
    {
        // A new component instance is created per walk and given this object's connection
        // settings.
        SnmpComIn.ISnmpIO io = new SnmpComIn.CSnmpIO();
        
        io.Address = this.Address;
        io.ReadCommunity = this.ReadCommunity;
        io.Retry = this.Retry;
        io.Timeout = this.Timeout;
        io.Version = this.Version;
        io.Port = this.Port;

        MibObjects mibObjs = new MibObjects();

        SnmpComIn.IMibObjects walkMibs = io.GetWalk(oid);

        foreach (SnmpComIn.IMibObject walkMib in walkMibs)
        {
            // Each walk result is copied into a MibObject of OID and value, in the order the
            // component returned them.
            mibObjs.Add(new MibObject(walkMib.OID, walkMib.Value));
        }

        return mibObjs;
    }
}

/// <summary>
/// 전역 변수를 관리하는 클래스
/// </summary>
public class GlobalConfig
{
    /// <summary>
    /// 기본 생성자
    /// </summary>
    public GlobalConfig()
    {
    }

    /// <summary>
    /// Web.config 파일에서 Database의 Connection string 값을 읽어들여 반환
    /// </summary>
    public static string ConnString
    {
        get
        {
            // Reads the named connection string from the application configuration on every
            // access.
            return ConfigurationManager.ConnectionStrings["WELTENO50"].ConnectionString;
        }
    }

    public static string ApplicationName
    {
        get
        {
            return Resources.Welteno.ApplicationName;
        }
    }

    public static string ApplicationVersion
    {
        get
        {
            return "5.1";
        }
    }

    public static string ApplicationDetailVersion
    {
        get
        {
            // This detailed version is the value Activation sends with the encrypted key.
            return "5.1.1";
        }
    }
}

/// <summary>
/// Http Protocol로 부터 전달되는 parameter를 추출하는 메소드를 지니고 있는 클래스
/// </summary>
public class WebParam
{
	public WebParam()
	{
	}

    /// <summary>
    /// Any parse failure, including null or out-of-range input, returns defaultValue.
    /// </summary>
    public static int GetIntValue(String strValue, Int32 defaultValue)
    {
        try
        {
            return Int32.Parse(strValue);
        }
        catch
        {
            return defaultValue;
        }
    }


    public static string GetSessionStrValue(string sessionName, string defaultValue)
    {
        try
        {
            // A missing value returns defaultValue via the null-coalescing operator. A non-string
            // value throws InvalidCastException, which is caught and also returns the default.
            return (string)HttpContext.Current.Session[sessionName] ?? defaultValue;
        }
        catch
        {
            return defaultValue;
        }
    }


    public static Int32 GetSessionIntValue(string sessionName, Int32 defaultValue)
    {
        try
        {
            // Converts whatever is stored through ToString, so a stored int 5 or string "5" both
            // give 5. A missing value throws NullReferenceException, which falls to the default.
            return Int32.Parse(HttpContext.Current.Session[sessionName].ToString());
        }
        catch
        {
            return defaultValue;
        }
    }


    public static double GetDoubleValue(String strValue, double defaultValue)
    {
        try
        {
            // Double.Parse uses the current culture, so the decimal separator depends on the
            // server's culture.
            return Double.Parse(strValue);
        }
        catch
        {
            return defaultValue;
        }
    }

    /// <summary>
    /// A missing or non-numeric parameter returns 0.
    /// </summary>
    public static Int32 GetIntParamValue(string index)
    {
        try
        {
            return Int32.Parse(HttpContext.Current.Request.QueryString[index]);
        }
        catch
        {
            return 0;
        }
    }

    public static Int32 GetIntParamValue(string index, Int32 defaultValue)
    {
        try
        {
            return Int32.Parse(HttpContext.Current.Request.QueryString[index]);
        }
        catch
        {
            return defaultValue;
        }
    }

    public static double GetDoubleParamValue(string index)
    {
        try
        {
            return Double.Parse(HttpContext.Current.Request.QueryString[index]);
        }
        catch
        {
            return 0;
        }
    }


    /// <summary>
    /// Only null is replaced by an empty string. An empty parameter is returned unchanged.
    /// </summary>
    public static String GetStrParamValue(string index)
    {
        try
        {
            String param = HttpContext.Current.Request.QueryString[index];

            if (param == null)
                param = "";

            return param;
        }
        catch
        {
            return "";
        }
    }

    /// <summary>
    /// Unlike the single-argument overload, both null and empty values fall back to defaultValue.
    /// </summary>
    public static String GetStrParamValue(string index, String defaultValue)
    {
        try
        {
            String param = HttpContext.Current.Request.QueryString[index];

            if (param == null || param == "")
                param = defaultValue;

            return param;
        }
        catch
        {
            return defaultValue;
        }
    }

    /// <summary>
    /// Substitutes the fixed fallback text when the parameter is missing or empty, then converts
    /// the result with the Guid constructor.
    /// </summary>
    public static Guid GetGuidParamValue(string index)
    {
        String param;

        try
        {
            param = HttpContext.Current.Request.QueryString[index];

            if (param == null || param == "")
                param = "00000000-0000-0000-0000-000000000000";
        }
        catch
        {
            param = "00000000-0000-0000-0000-000000000000";
        }

        return new Guid(param);
    }

    public static DateTime GetDateParamValue(string index, DateTime defaultValue)
    {
        try
        {
            // Parses with the current culture, and any failure, including a missing parameter,
            // returns defaultValue.
            return DateTime.Parse(HttpContext.Current.Request.QueryString[index]);
        }
        catch
        {
            return defaultValue;
        }
    }
}

/// <summary>
/// Windows sensor built on WmiSensor that changes how instance names are placed into property paths
/// for datatype 4 items.
/// </summary>
public class WindowsSensor : WmiSensor
{
    public WindowsSensor(string pluginName, XmlDocument xmlDoc) : base(pluginName, xmlDoc) { }

    public override string GetEditMonitoringItemPage()
    {
        return "~/Sensor/Wmi/MonitoringInfo.aspx";
    }

    protected override string GetPropertyPath(int sensorId, XmlNode xmlItemNode, string propInstance)
    {
        String propPath = "";
        // Int32.Parse throws when the datatype attribute is missing, because GetAttrValue returns
        // an empty string in that case.
        int datatype = Int32.Parse(_xmlConfig.GetAttrValue(xmlItemNode, "datatype"));
        if (datatype == 4) // process_running
        {
            string itemName = _xmlConfig.GetAttrValue(xmlItemNode, "name");

            // For the "is process running" item, matched case-insensitively: "_total" yields an
            // empty path, "system" keeps the instance as is, and any other name gets ".exe"
            // appended. So "notepad" becomes "notepad.exe" in the path.
            if (itemName.ToLower() == "is process running")
            {
                switch (propInstance.ToLower())
                {
                    case "_total":
                        break;
                    case "system":
                        propPath = base.GetPropertyPath(sensorId, xmlItemNode, propInstance);
                        propPath = propPath.Replace("#INSTANCE#", propInstance);
                        break;
                    default:
                        propPath = base.GetPropertyPath(sensorId, xmlItemNode, propInstance);
                        propPath = propPath.Replace("#INSTANCE#", propInstance + ".exe");
                        break;
                }
            }
            else
            {
                // Other datatype 4 items substitute the plain instance name into the #INSTANCE#
                // placeholder.
                propPath = base.GetPropertyPath(sensorId, xmlItemNode, propInstance);
                propPath = propPath.Replace("#INSTANCE#", propInstance);
            }
        }
        else
        {
            // Items of any other datatype use the base path with no placeholder substitution.
            propPath = base.GetPropertyPath(sensorId, xmlItemNode, propInstance);
        }
        return propPath;
    }
}
/// <summary>
/// Sensor that lists its stored internet protocol items as tree nodes.
/// </summary>
public class InetproSensor : Sensor
{
    public InetproSensor(string pluginName, XmlDocument xmlDoc) : base(pluginName, xmlDoc) { }

    public override string GetEditMonitoringItemPage()
    {
        return "~/Sensor/InetPro/MonitoringInfo.aspx";
    }

    /// <summary>
    /// Monitoring Tree 구성
    /// </summary>
    /// <param name="control">RadTreeView Control</param>
    public override void BuildCounterTree(int sensorId, WebControl control, bool expanded, string imageUrlPrefix)
    {
        // A tree view gets a new root folder node, an existing tree node is appended to directly,
        // and any other control type leaves everything unchanged.
        RadTreeNode parent = null;

        if (control is RadTreeView)
        {
            parent = new RadTreeNode("Internet Protocol");
            parent.ImageUrl = imageUrlPrefix + "Common/folder.gif";
            (control as RadTreeView).Nodes.Add(parent);
        }
        else if (control is RadTreeNode)
        {
            parent = control as RadTreeNode;
        }
        else
            return;

        SqlConnection sqlConn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.InternetProtocolSelectBySensor(sqlConn, sensorId);

        if (ds.Tables[0].Rows.Count > 0)
        {
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                string nodeItemName = (string)row["ip_name"];
                string nodeInstance = (string)row["ip_instance"];
                string unit = (string)row["ip_unit"];
                string mibName = (string)row["ip_var"];
                int id = (int)row["ip_id"];
                // Builds "internet:unit:var", so unit "tcp" with var "x" gives "internet:tcp:x".
                // This is packed into the node value with the row id.
                string mibPath = string.Format("internet:{0}:{1}", unit, mibName);
                string nodeValue = NodeInfo.GetNodeInfoString("counter", id, mibPath);

                // The instance is shown in parentheses only when non-empty, e.g. "Ping (host)".
                string nodeText = nodeInstance == "" ? nodeItemName : nodeItemName + " (" + nodeInstance + ")";
                RadTreeNode nodeItem = new RadTreeNode(nodeText, nodeValue);
                nodeItem.ImageUrl = imageUrlPrefix + "InetPro/inetproitem.gif";
                parent.Nodes.Add(nodeItem);

                // Treats the first child of the config root as the metrics list and looks each
                // row's item up by name.
                XmlNode metricsNode = _xmlConfig.RootNode.ChildNodes[0];

                if (metricsNode != null)
                {
                    XmlNode node = _xmlConfig.FindFirstChildNode(metricsNode, "item", "name", nodeItemName);

                    if (node != null)
                    {
                        // A tooltip is added only when a matching item element exists, filled from
                        // its desc and unit attributes.
                        nodeItem.ToolTip = string.Format(Resources.Welteno.CounterTooltip,
                            _xmlConfig.GetAttrValue(node, "desc"),
                            _xmlConfig.GetAttrValue(node, "unit"));
                    }
                }
            }
        }

        // Applied even when the query returned no rows.
        parent.Expanded = expanded;
    }
}

/// <summary>
/// Wraps a sensor's XML configuration with helpers for attribute reads and writes and for searches
/// among child elements.
/// </summary>
public class SensorXmlConfig
{
    protected XmlDocument _xml;

    public SensorXmlConfig(XmlDocument xmlDoc)
    {
        _xml = xmlDoc;

    }

    public XmlNode RootNode
    {
        get { return _xml.DocumentElement; }
    }

    public XmlNode GroupNode
    {
        get
        {
            // The first child of the root, matching what InetproSensor reads as its metrics node.
            return _xml.DocumentElement.ChildNodes[0];
        }
    }


    public string GetAttrValue(XmlNode node, string attrName)
    {
        XmlAttribute attr = node.Attributes[attrName];

        // A missing attribute reads as an empty string, which callers such as the Int32.Parse in
        // WindowsSensor then have to handle.
        if (attr == null)
            return "";
        return attr.Value;
    }

    public string GetAttrValue(XmlNode node, string attrName, string defaultValue)
    {
        XmlAttribute attr = node.Attributes[attrName];

        if (attr == null)
            return defaultValue;
        return attr.Value;
    }

    public void SetAttrValue(XmlNode node, string attrName, string attrValue)
    {
        // Only updates an existing attribute. Attributes[name] returns null when absent, so the
        // attribute must already be present.
        node.Attributes[attrName].Value = attrValue;
    }

    public XmlNode FindFirstChildNode(string elementName)
    {
        return FindFirstChildNode(_xml.DocumentElement, elementName);
    }

    public XmlNode FindFirstChildNode(XmlNode parent, string elementName)
    {
        if (parent != null)
        {
            foreach (XmlNode child in parent.ChildNodes)
            {
                // Searches direct children only, with no recursion, and returns the first element
                // whose name matches.
                if (child.Name == elementName)
                    return child;
            }
        }

        return null;
    }


    public XmlNode FindFirstChildNode(string elementName, string attrName, string cmpStr)
    {
        return FindFirstChildNode(_xml.DocumentElement, elementName, attrName, cmpStr);
    }

    public XmlNode FindFirstChildNode(XmlNode parent, string elementName, string attrName, string cmpStr)
    {
        if (parent != null)
        {
            foreach (XmlNode child in parent.ChildNodes)
            {
                // Every child with the matching element name must carry attrName, since a missing
                // attribute gives a null before .Value is read.
                if (child.Name == elementName && child.Attributes[attrName].Value == cmpStr)
                    return child;
            }
        }

        return null;
    }

}

/// <summary>
/// string 클래스를 정렬 하기위해 만든 클래스
/// </summary>
public class myStringCompClass : System.Collections.IComparer
{
    #region IComparer 멤버
    /// <summary>
    /// Compares case-insensitively with CaseInsensitiveComparer under the current culture, for use
    /// with non-generic sorts such as ArrayList.Sort.
    /// </summary>
    int IComparer.Compare(object x, object y)
    {
        return new CaseInsensitiveComparer().Compare(x, y);
    }
    #endregion
}


/// <summary>
/// SNMP sensor whose catalog tree marks ports as off when their interface is not operationally up.
/// </summary>
public class RmonSensor : SnmpSensor
{
    public RmonSensor(string pluginName, XmlDocument xmlDoc)
        : base(pluginName, xmlDoc, true)
    {
    }

    public override string GetEditMonitoringItemPage()
    {
        return "~/Sensor/Snmp/MonitoringInfo.aspx";
    }

    public override void BuildCatalogTreeWithAllInstances(int sensorId, RadTreeView treeView, out string errorMsg)
    {
        // Port icons are adjusted only when the base tree built without error and the status walk
        // succeeded.
        base.BuildCatalogTreeWithAllInstances(sensorId, treeView, out errorMsg);

        if (errorMsg == "")
        {
            SnmpIO.MibObjects operstatusMibObjs = GetOperStatusObjects(sensorId);

            if (operstatusMibObjs != null)
            {
                foreach (RadTreeNode node in treeView.Nodes)
                {
                    foreach (RadTreeNode subNode in node.Nodes)
                    {
                        NodeInfo nInfo = new NodeInfo(subNode.Value);
                        // Only nodes showing the "port_on" icon are checked. The node's Defined
                        // value is the interface index matched against walk OIDs.
                        if (subNode.ImageUrl.IndexOf("port_on") >= 0 && !IsUpStatus(operstatusMibObjs, nInfo.Defined))
                            subNode.ImageUrl = "ManagedSwitch/port_off.gif";
                    }
                }
            }
        }
    }

    private SnmpIO.MibObjects GetOperStatusObjects(int sensorId)
    {
        SnmpIO.MibObjects mibObjs = null;

        SqlConnection sqlConn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Sosp.DeviceSelectBySensor(sqlConn, sensorId);

        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow row = ds.Tables[0].Rows[0];
            string hostname = (string)row["device_hostname"];
            // Only the first device row for the sensor is used.
            SnmpConnConfig connConfig = GetSnmpConnConfig(sensorId, row);

            SnmpIO io = SnmpIO.Create();

            io.Address = hostname;
            io.ReadCommunity = connConfig.ReadCommunity;
            io.Retry = connConfig.Retry;
            io.Timeout = connConfig.Timeout;
            io.Version = connConfig.Version;
            io.Port = (short)connConfig.Port;

            // IF-MIB ifOperStatus column, walked to get each interface's operational state.
            string operstatusOid = "1.3.6.1.2.1.2.2.1.8";

            // Any walk failure is swallowed and null is returned, which leaves the tree icons
            // unchanged.
            try
            {
                mibObjs = io.GetWalk(operstatusOid);
            }
            catch (Exception)
            {
            }
        }

        return mibObjs;
    }

    private bool IsUpStatus(SnmpIO.MibObjects mibObjs, string index)
    {
        foreach (SnmpIO.MibObject mibObj in mibObjs)
        {
            if (mibObj.OID.EndsWith(index))
            {
                // The first OID ending with the index decides, and per IF-MIB a value of 1 means
                // up.
                return (mibObj.Value == "1");
            }
        }

        // An interface with no walk entry counts as not up, so its port is shown as off.
        return false;
    }
}
