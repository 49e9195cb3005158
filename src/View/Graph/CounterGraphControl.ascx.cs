    /*
     * Draws an area chart and fills a summary grid for a list of monitored counters over a date
     * range. A host sets BeginDate and EndDate, adds counters, then calls DrawChart. Rebinding the
     * grid raises ChartGrid_NeedDataSource, which loads each counter's details, plots one series
     * per counter with its min, max and average, and saves the dates and counter list to
     * ViewState. On postback Page_Load restores that state, so ScaleMenu_ItemClick can change a
     * counter's scale and redraw the same chart. A type string (highperf, property, snmpget or
     * internet) picks the matching Sosp query at every step.
     */
    using Telerik.WebControls;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.Collections;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using TORVINIA.WELTENO.DataStore;
    using System.Data.Common;
    
    
    public class View_Graph_CounterGraphControl : System.Web.UI.UserControl {
        
        protected Telerik.WebControls.RadChart Chart;
        
        protected Telerik.WebControls.RadGrid ChartGrid;
        
        protected Telerik.WebControls.RadMenu ScaleMenu;

        protected System.Web.UI.WebControls.TextBox ScaleParamTextBox;
        
        /// <summary>
        /// Start of the charted range. NeedDataSource may move the end date, never this one.
        /// </summary>
        private DateTime _beginDate;
        
        /// <summary>
        /// End of the charted range. ChartGrid_NeedDataSource clamps it to at most 60 days after
        /// _beginDate.
        /// </summary>
        private DateTime _endDate;
        
        /// <summary>
        /// Holds CounterInfo items. It is stored whole in ViewState, which is why CounterInfo
        /// implements custom serialization.
        /// </summary>
        private ArrayList _counterList = new ArrayList();
        
        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        
        protected ASP.global_asax ApplicationInstance {
            get {
                return ((ASP.global_asax)(this.Context.ApplicationInstance));
            }
        }

		public DateTime BeginDate {
			get {return _beginDate;}
			set {_beginDate = value;}
		}

		public DateTime EndDate {
			get {return _endDate;}
			set {_endDate = value;}
		}

		/// <summary>
		/// Duplicates are not rejected: adding the same type and id twice gives two rows and two
		/// series. A type outside the four known strings is kept here but skipped when the table is
		/// built.
		/// </summary>
		public void AddCounter(String counterType, int counterId) {
			_counterList.Add(new CounterInfo(counterType, counterId));
		}

		/// <summary>
		/// Empties the list only. The chart changes on the next DrawChart.
		/// </summary>
		public void ResetCounter() {
			_counterList.Clear();
		}

        /// <summary>
        /// Drawing happens inside ChartGrid_NeedDataSource, which this rebind raises. Set the dates
        /// and counters before calling it.
        /// </summary>
        public void DrawChart() {
            // rebind the chart
            ChartGrid.Rebind();
        }

        /// <summary>
        /// Expects a Theme cookie on the request. The cookie's value is used as the theme name
        /// without checks.
        /// </summary>
        protected void Page_PreInit(object sender, System.EventArgs e) {
            // Set the current theme
            this.Page.Theme = Request.Cookies["Theme"].Value;
        }

        protected void Page_Load(object sender, System.EventArgs e) {
			// On the first request ViewState holds nothing yet, so the fields keep whatever the
			// host sets.
			if (!IsPostBack) {
				return;
			}

			// get the parameters
			_beginDate = (DateTime)this.ViewState["_beginDate"];
			// These entries are written only by ChartGrid_NeedDataSource. The restore depends on a
			// chart having been drawn on an earlier request.
			_endDate = (DateTime)this.ViewState["_endDate"];
			_counterList = (ArrayList)this.ViewState["_counterList"];
        }

        /// <summary>
        /// Takes the new scale from the clicked item's text, which must parse as a double. Takes
        /// the target counter from ScaleParamTextBox as "type|id"; for example "snmpget|12" gives
        /// type snmpget and id 12.
        /// </summary>
        protected void ScaleMenu_ItemClick(object sender, Telerik.WebControls.RadMenuEventArgs e) {
			// get the scale
			double scale = Double.Parse(e.Item.Text);

			// get the target counter
            String counterTarget = this.ScaleParamTextBox.Text;
            String[] paramList = counterTarget.Split(new Char[] {'|'});
			String counterType = paramList[0];
            int counterId = Int32.Parse(paramList[1]);

            // The finally block closes the connection even when a scale update throws.
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
			try {
				conn.Open();

                // An unknown type updates nothing, yet the chart is still redrawn below.
                switch (counterType) {
                    case "highperf":
                        Sosp.WmiHighPerfUpdateScale(conn, null, counterId, scale);
                        break;
                    case "property":
                        Sosp.WmiPropertyUpdateScale(conn, null, counterId, scale);
                        break;
                    case "snmpget":
                        Sosp.SnmpGetUpdateScale(conn, null, counterId, scale);
                        break;
                    case "internet":
                        Sosp.InternetProtocolUpdateScale(conn, null, counterId, scale);
                        break;
                }
			}
			finally {
				conn.Close();
			}

            // Redraws with the dates and counters that Page_Load restored, so the new scale
            // appears on the same chart.
            DrawChart();
        }

		/// <summary>
		/// Builds the grid table first, then draws the chart from it. The chart code writes min,
		/// max and average back into the table's rows.
		/// </summary>
		protected void ChartGrid_NeedDataSource(Object source, GridNeedDataSourceEventArgs e) {
            DataTable dtCounter = CreateCounterTable();

			ChartUtil.CounterChartInfo chartInfo;
			// If no chart settings exist for this range, the grid gets the table with zero
			// statistics. The chart is left as it was, and ViewState is not updated.
			if (!ChartUtil.GetCounterChartInfo(_beginDate, _endDate, out chartInfo)) {
				ChartGrid.DataSource = dtCounter;
				return;
			}

			// The settings above come from the unclamped range. For example, a 90-day range gets
			// its format and step for 90 days but plots only the first 60.
			if (_endDate.Subtract(_beginDate).Days > 60) _endDate = _beginDate.AddDays(60d);
            // If no selected counter was found or chartable, a flat placeholder series keeps the
            // axis visible.
            if (dtCounter.Rows.Count > 0) {
                this.GenerateCommonChart(dtCounter, _beginDate, _endDate, chartInfo.vFormat, chartInfo.xRangeStep);
            } else {
                this.GenerateEmptyChart(_beginDate, _endDate, chartInfo.vFormat, chartInfo.xRangeStep);
            }
            // Bound after the chart is generated, so the grid shows the statistics
            // GenerateCommonChart filled in.
            ChartGrid.DataSource = dtCounter;

			// Saved here so that a later postback, such as a scale click, can rebuild the same
			// chart.
			this.ViewState["_beginDate"] = _beginDate;
			this.ViewState["_endDate"] = _endDate;
			this.ViewState["_counterList"] = _counterList;
        }

        /// <summary>
        /// Produces one row per selected counter that exists and has a chartable value type.
        /// colorIndex advances only when a row is added, so the displayed series get consecutive
        /// palette colors.
        /// </summary>
        private DataTable CreateCounterTable() {
            DataTable dtCounter = new DataTable("Counter");
            dtCounter.Columns.Add("id", typeof(int));
            dtCounter.Columns.Add("s_id", typeof(int));
            dtCounter.Columns.Add("type", typeof(String));
            dtCounter.Columns.Add("name", typeof(String));
            dtCounter.Columns.Add("color", typeof(int));
            dtCounter.Columns.Add("unit", typeof(String));
            dtCounter.Columns.Add("scale", typeof(double));
            dtCounter.Columns.Add("min", typeof(double));
            dtCounter.Columns.Add("max", typeof(double));
            dtCounter.Columns.Add("average", typeof(double));

            DataSet ds = null;
            int colorIndex = 0;
            
            // get the details of the selected counters
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            // Each branch maps one type's id, name, unit and scale columns onto the same shared
            // table layout.
            foreach (CounterInfo counterInfo in this._counterList) {
                if (counterInfo.counterType == "highperf") {
                    ds = Sosp.WmiHighPerfSelectById(conn, counterInfo.counterId);
                    // An id with no matching database row is skipped silently.
                    if (ds.Tables[0].Rows.Count > 0) {
                        DataRow dr = ds.Tables[0].Rows[0];
                        DataRow drNew = dtCounter.NewRow();
                        drNew["id"] = dr["hp_id"];
                        drNew["s_id"] = dr["s_id"];
                        drNew["type"] = "highperf";
                        String perfInstance = (String)dr["perf_instance"];
                        // A non-empty instance is appended in parentheses, giving "name
                        // (instance)". Otherwise the bare name is used.
                        if (perfInstance != "") {
                            drNew["name"] = String.Format("{0} ({1})", (String)dr["perf_name"], perfInstance);
                        } else {
                            drNew["name"] = dr["perf_name"];
                        }
                        drNew["color"] = ChartUtil.GetColorRgb(colorIndex++);
                        drNew["unit"] = dr["perf_unit"];
                        drNew["scale"] = dr["perf_scale"];
                        // These zeros are placeholders. GenerateCommonChart overwrites them when
                        // the counter has values in the range.
                        drNew["min"] = 0.0d;
                        drNew["max"] = 0.0d;
                        drNew["average"] = 0.0d;
                        dtCounter.Rows.Add(drNew);
                    }
                } else if (counterInfo.counterType == "property") {
                    ds = Sosp.WmiPropertySelectById(conn, counterInfo.counterId);
                    if (ds.Tables[0].Rows.Count > 0) {
                        DataRow dr = ds.Tables[0].Rows[0];
                        int valueType = (int)dr["prop_value_type"];
                        // Only Integer, Float and Double properties are charted. Other types are
                        // skipped without using a color.
                        if ((valueType != (int)DataType.Integer) && 
                            (valueType != (int)DataType.Float) && 
                            (valueType != (int)DataType.Double)) {
                            continue;
                        }
                        DataRow drNew = dtCounter.NewRow();
                        drNew["id"] = dr["prop_id"];
                        drNew["s_id"] = dr["s_id"];
                        drNew["type"] = "property";
                        String wmiInstance = (String)dr["wmi_instance"];
                        if (wmiInstance != "") {
                            drNew["name"] = String.Format("{0} ({1})", (String)dr["prop_name"], wmiInstance);
                        } else {
                            drNew["name"] = dr["prop_name"];
                        }
                        drNew["color"] = ChartUtil.GetColorRgb(colorIndex++);
                        drNew["unit"] = dr["prop_unit"];
                        drNew["scale"] = dr["prop_scale"];
                        drNew["min"] = 0.0d;
                        drNew["max"] = 0.0d;
                        drNew["average"] = 0.0d;
                        dtCounter.Rows.Add(drNew);
                    }
                } else if (counterInfo.counterType == "snmpget") {
                    ds = Sosp.SnmpGetSelectById(conn, counterInfo.counterId);
                    if (ds.Tables[0].Rows.Count > 0) {
                        DataRow dr = ds.Tables[0].Rows[0];
                        // SNMP values are charted only when their type is Integer.
                        if ((int)dr["snmp_value_type"] == (int)DataType.Integer) {
                            DataRow drNew = dtCounter.NewRow();
                            drNew["id"] = dr["sg_id"];
                            drNew["s_id"] = dr["s_id"];
                            drNew["type"] = "snmpget";
                            String snmpInstance = (String)dr["snmp_instance"];
                            if (snmpInstance != "") {
                                drNew["name"] = String.Format("{0} ({1})", (String)dr["snmp_name"], snmpInstance);
                            } else {
                                drNew["name"] = dr["snmp_name"];
                            }
                            drNew["color"] = ChartUtil.GetColorRgb(colorIndex++);
                            drNew["unit"] = dr["snmp_unit"];
                            drNew["scale"] = dr["snmp_scale"];
                            drNew["min"] = 0.0d;
                            drNew["max"] = 0.0d;
                            drNew["average"] = 0.0d;
                            dtCounter.Rows.Add(drNew);
                        }
                    }
                } else if (counterInfo.counterType == "internet") {
                    ds = Sosp.InternetProtocolSelectById(conn, counterInfo.counterId);
                    if (ds.Tables[0].Rows.Count > 0) {
                        DataRow dr = ds.Tables[0].Rows[0];
                        DataRow drNew = dtCounter.NewRow();
                        drNew["id"] = dr["ip_id"];
                        drNew["s_id"] = dr["s_id"];
                        drNew["type"] = "internet";
                        String ipInstance = (String)dr["ip_instance"];
                        if (ipInstance != "") {
                            drNew["name"] = String.Format("{0} ({1})", (String)dr["ip_name"], ipInstance);
                        } else {
                            drNew["name"] = dr["ip_name"];
                        }
                        drNew["color"] = ChartUtil.GetColorRgb(colorIndex++);
                        drNew["unit"] = dr["ip_unit"];
                        drNew["scale"] = dr["ip_scale"];
                        drNew["min"] = 0.0d;
                        drNew["max"] = 0.0d;
                        drNew["average"] = 0.0d;
                        dtCounter.Rows.Add(drNew);
                    }
                }
            }

            return dtCounter;
        }

        /// <summary>
        /// Splits the range into 250 equal buckets. For each counter it plots the largest raw value
        /// in each bucket times the counter's scale, and records raw min, max and average.
        /// </summary>
        private void GenerateCommonChart(DataTable dtCounter, DateTime _beginDate, DateTime _endDate, ChartValueFormat vFmt, double rangeStep) {
            double _beginDateVal = _beginDate.ToOADate();
			double _endDateVal = _endDate.ToOADate();
			// OA dates are counted in days. A 10-day range gives 10 / 250 = 0.04 days, about 57.6
			// minutes per bucket.
			double rangeDistance = (_endDateVal - _beginDateVal) / 250;
			// Marks buckets that received a sample. The array is shared by all series and cleared
			// per series in the setup loop.
			int[] dataFlag = new int[250];

            // clear the existing series
            Chart.Series.Clear();

			// set the value format of the x axis
			Chart.XAxis.ValueFormat = vFmt;
			// The axis uses OA date numbers, the same units as each point's XValue.
			Chart.XAxis.AddRange(_beginDate.ToOADate(), _endDate.ToOADate(), rangeStep);

			// set the y axis title
			Chart.YAxis.Label.Text = (String)this.GetLocalResourceObject("YAxisLabelText");
			Chart.YAxis.Label.TextFont = new Font("sans-serif",8);
			Chart.YAxis.Label.TextDirection = ChartTextDirection.Rotated;

			// set the left margin of the chart
			Chart.Margins.Left = new System.Web.UI.WebControls.Unit(60);

			// generate the series by each performance data series
			SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            // A row with an unknown type gets no series.
            foreach (DataRow drCounter in dtCounter.Rows) {
                DataSet ds = null;
				if ((String)drCounter["type"] == "highperf") {
					ds = Sosp.WmiHighPerfValueSelectRange(conn, (int)drCounter["id"], _beginDate, _endDate);
				} else if ((String)drCounter["type"] == "property") {
					ds = Sosp.WmiPropertyValueSelectRange(conn, (int)drCounter["id"], _beginDate, _endDate);
				} else if ((String)drCounter["type"] == "snmpget") {
					ds = Sosp.SnmpGetValueSelectRange(conn, (int)drCounter["id"], _beginDate, _endDate);
				} else if ((String)drCounter["type"] == "internet") {
					ds = Sosp.InternetProtocolValueSelectRange(conn, (int)drCounter["id"], _beginDate, _endDate);
				} else {
					continue;
				}
				Color mainColor = Color.FromArgb((int)drCounter["color"]);

				ChartSeries cs = new ChartSeries();
				cs.Name = (String)drCounter["name"];
				cs.MainColor = mainColor;
				cs.Type = ChartSeriesType.Area;
				cs.ShowLabels = false;
				cs.PointMark = ChartPointMark.None;

				if (ds.Tables[0].Rows.Count > 0) {
					double scale = (double)drCounter["scale"];
					// min starts at the largest double so the first sample replaces it. max starts
					// at zero.
					double min = double.MaxValue;
					double max = 0.0d;
					double sum = 0.0d;

					// Every bucket starts at zero, so buckets without samples plot as zero.
					ChartSeriesItem[] PointAItem = new ChartSeriesItem[250];
					for (int i = 0; i < 250; i++) {
						PointAItem[i] = new ChartSeriesItem();
						PointAItem[i].XValue = _beginDateVal + rangeDistance * i;
						PointAItem[i].YValue = 0.0d;
						dataFlag[i] = 0;
					}

                    int lastAxis = 0;
					foreach (DataRow dr in ds.Tables[0].Rows) {
						double collectValue = (double)dr["collect_value"];
						double collectTimeVal = ((DateTime)dr["collect_time"]).ToOADate();

						// The bucket index is the offset divided by the bucket width, truncated.
						// For example, a sample 2.5 days into a 10-day range lands in bucket 2.5 /
						// 0.04 = 62.
						int axis = (int)((collectTimeVal - _beginDateVal) / rangeDistance);
						// Keeps the bucket's peak, not its average.
						if (PointAItem[axis].YValue < collectValue)
							PointAItem[axis].YValue = collectValue;
						dataFlag[axis] = 1;
                        // Records the bucket of the last row in result order. The series stops at
                        // that bucket.
                        lastAxis = axis;

						if (collectValue > max)
							max = collectValue;

						if (collectValue < min)
							min = collectValue;

						sum += collectValue;
					}
			
					// Scale is applied only to buckets that hold data, capped at 400000000. For
					// example, raw 3.0 with scale 0.5 plots 1.5.
					for (int i = 0; i <= lastAxis; i++) {
						if (dataFlag[i] > 0) {
							double pYVal = PointAItem[i].YValue * scale;
							if (pYVal > 400000000.0d) pYVal = 400000000.0d;
							PointAItem[i].YValue = pYVal;
						}
						cs.Items.Add(PointAItem[i]);
					}

					// These statistics use unscaled values taken from every row, unlike the
					// plotted points.
					drCounter["min"] = min;
					drCounter["max"] = max;
					// The divisor is the row count, which is non-zero inside this branch.
					drCounter["average"] = sum / ds.Tables[0].Rows.Count;
				} else {
					// With no data in range, a single zero point at the start keeps the series,
					// and its legend entry, on the chart.
					ChartSeriesItem emptyPoint = new ChartSeriesItem();
					emptyPoint.XValue = _beginDate.ToOADate();
					emptyPoint.YValue = 0.0d;
					cs.Items.Add(emptyPoint);
				}
				Chart.AddChartSeries(cs);
			}
        }

		/// <summary>
		/// Draws a flat zero series named "empty" across the range. rangeStep is in OA days, like
		/// the axis values.
		/// </summary>
		private void GenerateEmptyChart(DateTime _beginDate, DateTime _endDate, ChartValueFormat vFmt, double rangeStep) {
			double beginDateVal = _beginDate.ToOADate();
			double _endDateVal = _endDate.ToOADate();
            
			// clear the existing series
			Chart.Series.Clear();

			// set the value format of the x axis
			Chart.XAxis.ValueFormat = vFmt;
			Chart.XAxis.AddRange(beginDateVal, _endDateVal, rangeStep);

			ChartSeries cs = new ChartSeries();
			cs.Name = "empty";
			cs.MainColor = Color.Red;
			cs.Type = ChartSeriesType.Area;
			cs.ShowLabels = false;
			cs.PointMark = ChartPointMark.None;

			// The end is excluded. For example, a one-day range with step 0.25 gives points at
			// offsets 0, 0.25, 0.5 and 0.75.
			for (; beginDateVal < _endDateVal; beginDateVal += rangeStep) {
				ChartSeriesItem emptyPoint = new ChartSeriesItem();
				emptyPoint.XValue = beginDateVal;
				emptyPoint.YValue = 0.0d;
				cs.Items.Add(emptyPoint);
			}
			// When the start is not before the end, the loop adds nothing. beginDateVal is then
			// still the start, and one point is placed there.
			if (cs.Items.Count == 0) {
				ChartSeriesItem emptyPoint = new ChartSeriesItem();
				emptyPoint.XValue = beginDateVal;
				emptyPoint.YValue = 0.0d;
				cs.Items.Add(emptyPoint);
			}

			Chart.AddChartSeries(cs);
        }

		/// <summary>
		/// Identifies one selected counter by its type string and database id. The key names
		/// "counterType" and "counterId" must match between the deserializing constructor and
		/// GetObjectData.
		/// </summary>
		[Serializable]
		protected class CounterInfo : ISerializable {
			public String counterType;
			public int counterId;

			public CounterInfo(String counterType, int counterId) {
				this.counterType = counterType;
				this.counterId = counterId;
			}

			/// <summary>
			/// Deserialization constructor, used when the list is read back from ViewState.
			/// </summary>
			protected CounterInfo(SerializationInfo info, StreamingContext context) {
				if (info == null) {
					throw new System.ArgumentNullException("info");
				}
				this.counterType = (String)info.GetValue("counterType", typeof(String));
				this.counterId = (Int32)info.GetValue("counterId", typeof(int));
			}

			/// <summary>
			/// Writes both fields under the same keys the constructor reads.
			/// </summary>
			[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
			void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
				if (info == null) {
					throw new System.ArgumentNullException("info");
				}
				info.AddValue("counterType", this.counterType);
				info.AddValue("counterId", this.counterId);
			}
		}
    }
