using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace TORVINIA.WELTENO.DataStore
{
	///	<summary>
	///	Summary description for Sosp.
	///	</summary>
	public class Sosp
	{
		// System information
		public const string SystemAdmin = "admin";
		public const string SnmpReadCommunity = "public";
		public const string SnmpWriteCommunity = "private";
		/// <summary>
		/// 161 is the standard SNMP agent port.
		/// </summary>
		public const int SnmpPort = 161;
		public const int SnmpTimeout = 5000;
		public const int SnmpRetry = 1;

		/// <summary>
		/// These numbers are stored in and compared against database rows, so existing values must
		/// not be renumbered.
		/// </summary>
		public enum DeviceType { Device = 1, Folder = 2 }

		public enum Monitoring { On = 1, Off = 0 }

		public enum ApplyDeviceSnmp {None = 0, Apply = 1}

		// const for alert template
		public enum AlertTemplate { Email = 1, Sms = 2, WinPopup = 3 }
	
		// const for RuleType
		public enum RuleType { UserScript = 1, Trap = 2, Syslog = 3, Threshold = 4, NetError = 5, NTEvent = 6, InetError = 7 }

		// const for ActionType
		public enum ActionType { UserDefined = 1, Alert = 2, Predefined = 3 }

		// const for SNMP version
		public enum SnmpVersion { V1 = 1, V2C = 2 }

		// const for Notification code
		public enum NotifyCode {
			FolderInsert = 110,
			FolderDelete = 120,
			FolderModify = 130,
			DeviceInsert = 210,
			DeviceDelete = 220, 
			DeviceModify = 230, 
			SensorInsert = 310,
			SensorDelete = 320, 
			SensorModify = 330, 
			SensorRebuild = 340,
			SensorRuleModify = 350,
			ServerNotify = 501,
			ServerSvcWmiErr = 521,
			ServerSvcSnmpErr = 522,
			ServerSvcInetErr = 523,
			ServerSvcDbErr = 524,
			ServerAshErr = 531,
			OptionChanged = 700,
			AlertChanged = 701
		}

		/// <summary>
		/// True only for DBNull.Value. A C# null is not DBNull and gives false.
		/// </summary>
		public static bool IsNull(object obj) 
		{ 
			return (obj is DBNull);
		}

		/// <summary>
		/// The cast expects a string column. Any other non-null type throws InvalidCastException
		/// instead of falling back to the default.
		/// </summary>
		public static string IsNull(object obj, string defaultValue) 
		{ 
			return (obj is DBNull) ? defaultValue : (string)obj;
		}

		/// <summary>
		/// The cast expects an int column. A bigint, decimal or smallint value throws
		/// InvalidCastException because a boxed value must be unboxed to its exact type.
		/// </summary>
		public static int IsNull(object obj, int defaultValue) 
		{ 
			return (obj is DBNull) ? defaultValue : (int)obj;
		}

		/// <summary>
		/// Methods marked this way hand their arguments to SqlCommandGenerator in declaration order
		/// after the connection. Arguments marked NonCommandParameter are skipped, so reordering a
		/// signature changes which value reaches which procedure parameter.
		/// </summary>
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SnmpTrapFilterSelectBySensor(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				sensorId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "SnmpTrapFilter");
			return ds;
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SnmpTrapFilterSelectById(	
			[NonCommandParameter] SqlConnection connection,
			int tfId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				tfId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "SnmpTrapFilter");
			return ds;
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void SnmpTrapFilterInsert(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int sensorId,
			[SqlParameter(64)]			string	tfName,
			[SqlParameter(255)]			string	tfNotifyId,
			out int tfId)
		{
			// An out argument must be assigned before it can be passed in. The 0 only fills the
			// output slot and is replaced by the value read back after execution.
			tfId = 0;
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId, tfName, tfNotifyId, tfId);
			// When the connection has a pending local transaction, ADO.NET rejects a command that
			// is not enlisted in it. For that reason every write accepts an optional transaction
			// and attaches it here.
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
			// The new id is read by the name "@TfId" after execution, so that name must match the
			// parameter generated for tfId.
			tfId = (int)cmd.Parameters["@TfId"].Value;
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void SnmpTrapFilterDeleteById(	
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int tfId)
		{			
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				tfId);
			if (transaction != null) cmd.Transaction = transaction;
			// The timeout is 300 seconds against the 30-second ADO.NET default, because this
			// delete can run far longer than an ordinary call.
			cmd.CommandTimeout = 300;
			cmd.ExecuteNonQuery();
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SnmpTrapSelectById(	
			[NonCommandParameter] SqlConnection connection,
			int stId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				stId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "SnmpTrap");
			return ds;
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SnmpTrapSelectById2(	
			[NonCommandParameter] SqlConnection connection,
			int stId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				stId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "SnmpTrap");
			return ds;
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SnmpTrapSelectByWebAdmin(	
			[NonCommandParameter] SqlConnection connection,
			int accountId,
			int recentDay)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				accountId, recentDay);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "SnmpTrap");
			return ds;	
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SnmpTrapSelectAll(	
			[NonCommandParameter] SqlConnection connection,
			int recentDay)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				recentDay);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "SnmpTrap");
			return ds;
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SnmpTrapSelectByDevice(	
			[NonCommandParameter] SqlConnection connection,
			int deviceId,
			int recentDay)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				deviceId, recentDay);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "SnmpTrap");
			return ds;
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SnmpTrapSelectBySensor(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId,
			int recentDay)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId, recentDay);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "SnmpTrap");
			return ds;
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SnmpTrapVarSelectByTrap(	
			[NonCommandParameter] SqlConnection connection,
			int stId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				stId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "SnmpTrapVar");
			return ds;
		}

		public static DataSet SnmpTrapSelectRangeAndSensors ( SqlConnection connection,
			string sensorIds, DateTime beginDay, DateTime endDay)
		{
			// A null list gives no ids. Any entry that is not an integer after trimming, including
			// the empty entry left by "" or a trailing comma, makes int.Parse throw a
			// FormatException before the query runs.
			string[] ids = (sensorIds == null) ? new string[0] : sensorIds.Split(',');
			string[] idParams = new string[ids.Length];
			for (int i = 0; i < ids.Length; i++)
				idParams[i] = "@SensorId" + i;
			// The time range is half-open: traps at exactly beginDay are included and traps at
			// exactly endDay are not, so ranges placed back to back never count a trap twice.
			string sql = "SELECT * FROM dbo.SnmpTrap WHERE s_id in (" + string.Join(", ", idParams) +
				") AND st_notify_time >= @BeginDay AND st_notify_time < @EndDay";
			SqlCommand cmd = new SqlCommand( sql, connection);
			for (int i = 0; i < ids.Length; i++)
				cmd.Parameters.Add(idParams[i], SqlDbType.Int).Value = int.Parse(ids[i].Trim());
			cmd.Parameters.Add("@BeginDay", SqlDbType.DateTime).Value= beginDay;
			cmd.Parameters.Add("@EndDay", SqlDbType.DateTime).Value= endDay;
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "SnmpTrap");
			return ds;
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet LicenseSelectById(	
			[NonCommandParameter] SqlConnection connection,
			int licId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				licId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "License");
			return ds;
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet LicenseSelectAll(	
			[NonCommandParameter] SqlConnection connection)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "License");
			return ds;
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void LicenseInsert(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			[SqlParameter(21)]			string	licKey /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(64)]			string	licType /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int licCount)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				licKey, licType, licCount);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void LicenseDelete(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int licId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				licId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ItemCatalogSelectBySensor(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				sensorId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "ItemCatalog");
			return ds;
		}
	
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ItemCatalogSelectCounterItems(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				sensorId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "CounterItems");
			return ds;
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void ItemCatalogInsert(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int sensorId,
			int catType,
			[SqlParameter(64)]			string	catName,
			int catData,
			out int catId)
		{
			catId = 0;
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId, catType, catName, catData, catId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
			catId = (int)cmd.Parameters["@CatId"].Value;
		}
		
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void ItemCatWmiPerfInsert(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int catId,
			int hpId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				catId, hpId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void ItemCatWmiEventInsert(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int catId,
			int evtId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				catId, evtId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void ItemCatWmiPropInsert(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int catId,
			int propId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				catId, propId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}
		
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void ItemCatSnmpGetInsert(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int catId,
			int sgId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				catId, sgId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void ItemCatalogGetMaxType(	
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int sensorId,
			int catType,
			out int maxType)
		{
			maxType = 0;
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				sensorId, catType, maxType);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
			// The maximum is read from the "@MaxType" output. Its meaning when no row matches
			// depends on the procedure.
			maxType = (int)cmd.Parameters["@MaxType"].Value;
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void ItemCatalogInsertInst(	
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int sensorId,
			int cmpCatType,
			int catType,
			[SqlParameter(64)]			string	catName,
			int catData,
			out int catId)
		{
			catId = 0;
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				sensorId, cmpCatType, catType, catName, catData, catId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
			catId = (int)cmd.Parameters["@CatId"].Value;
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void ItemCatalogDelete(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int	catalogId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				catalogId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}
		
		/// <summary>
		/// Summary of GlobalConfigData class
		/// </summary>
		public class GlobalConfigData
		{
			internal SqlConnection _conn;
			internal DataTable _dt;
			
			public GlobalConfigData(SqlConnection connection)
			{
				_conn = connection; 
				// Fill opens the connection itself when it is closed and closes it again, so the
				// constructor needs only a closed connection.
				DataSet ds = GlobalConfigSelectAll(_conn);
				_dt = ds.Tables[0];
			}
			
			/// <summary>
			/// The getter reads the snapshot, so a value stored through the setter is not seen by
			/// the getter on this instance. A new GlobalConfigData is needed to read it back.
			/// </summary>
			public string this[string name] 
			{
				get { return GetValue(name); }
				set { SetValue(name, value); }
			}

			private string GetValue(string name)
			{
				// Single quotes are doubled because DataTable.Select parses the filter as an
				// expression. A name such as "o'k" would otherwise end the string literal early. A
				// null name is looked up as "".
				DataRow[] rows = _dt.Select(string.Format("gc_name = '{0}'", (name ?? "").Replace("'", "''")));
				// The value is returned only when exactly one row matches. No match or a duplicate
				// name both give "".
				if (rows.GetLength(0) == 1)
				{
					// The cast assumes gc_value is a non-null string. A DBNull value throws
					// InvalidCastException.
					return (string)rows[0]["gc_value"];
				}
				return "";			
			}

			/// <summary>
			/// Open throws if the connection is already open, so the setter must be called with the
			/// shared connection closed. The finally block closes it again even when the update
			/// fails.
			/// </summary>
			private void SetValue(string name, string dataValue)
			{
				try
				{
					_conn.Open();
					GlobalConfigUpdate(_conn, name, dataValue);
				}
				finally
				{
					_conn.Close();
				}	
			}
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		private static DataSet GlobalConfigSelectAll(	
			[NonCommandParameter] SqlConnection connection)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "GlobalConfig");
			return ds;
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void GlobalConfigUpdate(	
			[NonCommandParameter] SqlConnection connection,
			[SqlParameter(32)]			string name /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(200)]			string dataValue /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */)
		{			
			// A null connection makes this a silent no-op rather than an error.
			if (connection != null)
			{
				SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
					name, dataValue);
				cmd.ExecuteNonQuery();
			}
		}

		//ActionLogSelectAll
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ActionLogSelectAll2(	
			[NonCommandParameter] SqlConnection connection,
			int recentDay)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				recentDay);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "ActionLog");
			return ds;
		}

		//ActionLogSelectByWebAdmin
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ActionLogSelectByWebAdmin(	
			[NonCommandParameter] SqlConnection connection,
			int accountId,
			int recentDay)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				accountId, recentDay);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "ActionLog");
			return ds;
		}

		//ActionLogSelectByDevice
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ActionLogSelectByDevice2(	
			[NonCommandParameter] SqlConnection connection,
			int	deviceId,
			int	recentDay)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				deviceId, recentDay);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "ActionLog");
			return ds;
		}

		//ActionLogSelectBySensor
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ActionLogSelectBySensor2(	
			[NonCommandParameter] SqlConnection connection,
			int	sensorId,
			int	recentDay)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId, recentDay);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "ActionLog");
			return ds;
		}

		//ActionLogSelectByProblemTime
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ActionLogSelectByProblemTime(	
			[NonCommandParameter] SqlConnection connection,
			int	sensorId,
			DateTime date)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId, date);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "ActionLog");
			return ds;
		}

		//ActionLogSelectByDeviceRange
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ActionLogSelectByDeviceRange(	
			[NonCommandParameter] SqlConnection connection,
			[SqlParameter(128)]			string	partId /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int recentDay)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				partId, recentDay);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "ActionLog");
			return ds;		
		}

		//WebAdminCheckLogin
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void WebAdminCheckLogin(
			[NonCommandParameter] SqlConnection connection,
			[SqlParameter(15)]			string account /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string password /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			out int retVal)	
		{
			retVal = 0;
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				account, password, retVal);
			cmd.ExecuteNonQuery();
			// The procedure's result is read from the "@RetVal" output after execution.
			retVal = (int)cmd.Parameters["@RetVal"].Value;
		}
		
		//WebAdminSelect
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet WebAdminSelectByAccount(	
			[NonCommandParameter] SqlConnection connection,
			[SqlParameter(15)]			string account /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				account);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WebAdmin");
			return ds;
		}

		//WebAdminSelectById
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet WebAdminSelectById(	
			[NonCommandParameter] SqlConnection connection,
			int id)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				id);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WebAdmin");
			return ds;
		}

		//WebAdminSelectAll
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet WebAdminSelectAll(	
			[NonCommandParameter] SqlConnection connection)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WebAdmin");
			return ds;
		}
	
		//WebAdminSelectAllCount
		public static int WebAdminSelectAllCount(SqlConnection connection)
		{
			// COUNT(*) returns an int column, which is what the (int) unboxing below requires. It
			// always yields exactly one row, even when the table is empty.
			string sql = "SELECT count=COUNT(*) FROM dbo.WebAdmin";
			SqlCommand cmd = new SqlCommand(sql, connection);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WebAdmin");
			DataRow dr = ds.Tables[0].Rows[0];
			return (int)dr["count"];
		}

		//WebAdminUpdate
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void WebAdminUpdate(	
			[NonCommandParameter] SqlConnection connection,
			int id,
			[SqlParameter(15)]			string account /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string password /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(50)]			string name /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int roleId,
			int userType)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				id, account, password, name, roleId, userType);
			cmd.ExecuteNonQuery();
		}

		//WebAdminUpdatePassword
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void WebAdminUpdatePassword(	
			[NonCommandParameter] SqlConnection connection,
			int id,
			[SqlParameter(255)]			string password /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				id, password);
			cmd.ExecuteNonQuery();
		}

		//WebAdminInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void WebAdminInsert(	
			[NonCommandParameter] SqlConnection connection,
			[SqlParameter(15)]			string account /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string password /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(50)]			string name /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int roleId,
			int userType,
			out int waId)
		{
			waId = 0;
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				account, password, name, roleId, userType, waId);
			cmd.ExecuteNonQuery();
			waId = (int)cmd.Parameters["@WaId"].Value;
		}

		//WebAdminDelete
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void WebAdminDelete(	
			[NonCommandParameter] SqlConnection connection,
			int id)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				id);
			cmd.ExecuteNonQuery();
		}

		//WebAdminRoleSelectAll
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet WebAdminRoleSelectAll(	
			[NonCommandParameter] SqlConnection connection)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WebAdminRole");
			return ds;
		}

		//WebAdminTypeSelectAll
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet WebAdminTypeSelectAll(	
			[NonCommandParameter] SqlConnection connection)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WebAdminType");
			return ds;
		}

		//WebAdminDeviceDelete
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void WebAdminDeviceDelete(	
			[NonCommandParameter] SqlConnection connection,
			int adminId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				adminId);
			cmd.ExecuteNonQuery();
		}
		
		//WebAdminDeviceInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void WebAdminDeviceInsert(	
			[NonCommandParameter] SqlConnection connection,
			int	adminId,
			int	deviceId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				adminId, deviceId);
			cmd.ExecuteNonQuery();
		}
		
		//DeviceSelectByWebAdmin
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet DeviceSelectByWebAdmin(	
			[NonCommandParameter] SqlConnection connection,
			int	adminId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				adminId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			// No table name is given, so the result table gets the default name "Table".
			adpt.Fill(ds);
			return ds;
		}

		//WebAdminDeviceIsOwned
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static bool WebAdminDeviceIsOwned(	
			[NonCommandParameter] SqlConnection connection,
			int	adminId,
			int	deviceId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				adminId, deviceId);
			object obj;
			obj = cmd.ExecuteScalar();
			// The procedure is expected to return a single value. Ownership holds only when that
			// value prints as "1"; any other value, such as 0, means not owned.
			return obj.ToString() == "1";
		}

		//WebAdminSensorIsOwned
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static bool WebAdminSensorIsOwned(	
			[NonCommandParameter] SqlConnection connection,
			int	adminId,
			int sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				adminId, sensorId);
			object obj;
			obj = cmd.ExecuteScalar();
			// Same rule as WebAdminDeviceIsOwned: only a scalar that prints as "1" counts as
			// ownership.
			return obj.ToString() == "1";
		}
		
		//WebAdminMapDelete
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void WebAdminMapDelete(	
			[NonCommandParameter] SqlConnection connection,
			int	adminId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				adminId);
			cmd.ExecuteNonQuery();
		}

		//WebAdminMapInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void WebAdminMapInsert(	
			[NonCommandParameter] SqlConnection connection,
			int	adminId,
			Guid mapId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				adminId, mapId);
			cmd.ExecuteNonQuery();
		}

		//WebAdminGraphInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void WebAdminGraphInsert(	
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int	adminId,
			int	gpId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				adminId, gpId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		//SensorSelectById
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SensorSelectById(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				sensorId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Sensor");
			return ds;
		}

		//SensorSelectByDevice
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SensorSelectByDevice(	
			[NonCommandParameter] SqlConnection connection,
			int deviceId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				deviceId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Sensor");
			return ds;
		}

		//SensorInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void SensorInsert(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int deviceId,
			[SqlParameter(32)]			string	uiPluginName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(32)]			string	svcPluginName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(64)]			string	name /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(128)]			string	desc /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(128)]			string	wmiNamespace /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int monitoring,
			int interval,
			int dayType,
			int dayOfWeek,
			int timeType,
			int timeFlag,
			string	extConfig,
			[SqlParameter(128)]			string snmpRead /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(128)]			string snmpWrite /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int snmpVer,
			int snmpTimeout,
			int snmpRetry,
			int snmpPort,
			int snmpDeviceFlag,
			out int sensorId)
		{
			sensorId = 0;
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				deviceId, uiPluginName, svcPluginName, name, desc, wmiNamespace, monitoring, interval, dayType, dayOfWeek,
				timeType, timeFlag, extConfig, snmpRead, snmpWrite, snmpVer, snmpTimeout, snmpRetry, snmpPort,
				snmpDeviceFlag, sensorId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
			sensorId = (int)cmd.Parameters["@SensorId"].Value;
		}

		//SensorUpdate
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void SensorUpdate(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int sensorId,
			[SqlParameter(32)]			string	uiPluginName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(32)]			string	svcPluginName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(64)]			string	name /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(128)]			string	desc /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(128)]			string	wmiNamespace /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int monitoring,
			int interval,
			int dayType,
			int dayOfWeek,
			int timeType,
			int timeFlag,
			string	extConfig,
			[SqlParameter(128)]			string snmpRead /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(128)]			string snmpWrite /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int snmpVer,
			int snmpTimeout,
			int snmpRetry,
			int snmpPort,
			int snmpDeviceFlag)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				sensorId, uiPluginName, svcPluginName, name, desc, wmiNamespace, monitoring, interval, dayType, dayOfWeek,
				timeType, timeFlag, extConfig, snmpRead, snmpWrite, snmpVer, snmpTimeout, snmpRetry, snmpPort, snmpDeviceFlag);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		//SensorDeleteById
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void SensorDeleteById(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				sensorId);
			// The timeout is 500 seconds, which allows for a sensor delete that runs much longer
			// than the 30-second default.
			cmd.CommandTimeout = 500;
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}	

		//SensorSelectCount
		public static int SensorSelectCount(SqlConnection connection, string sensorName)
		{
			// A null name is sent as "", so it counts only sensors whose plugin name is empty.
			string sql = "SELECT count=COUNT(*) FROM dbo.Sensor WHERE ui_plugin_name=@SensorName";
			SqlCommand cmd = new SqlCommand(sql, connection);
			cmd.Parameters.Add("@SensorName", SqlDbType.NVarChar).Value = sensorName ?? "";
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Sensor");
			DataRow dr = ds.Tables[0].Rows[0];
			return (int)dr["count"];
		}

		//ProblemSelectByWebAdmin
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ProblemSelectByWebAdmin(	
			[NonCommandParameter] SqlConnection connection,
			int accountId,
			int recentDay)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				accountId, recentDay);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Problem");
			return ds;
		}


		// ProblemSelectByWebAdminNotReviewed
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ProblemSelectByWebAdminNotReviewed(	
			[NonCommandParameter] SqlConnection connection,
			int accountId,
			int recentDay)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				accountId, recentDay);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Problem");
			return ds;
		}


		// ProblemSelectByWebAdminNotReviewed2
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ProblemSelectByWebAdminNotReviewed2(	
			[NonCommandParameter] SqlConnection connection,
			int accountId,
			int count)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				accountId, count);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Problem");
			return ds;
		}

		//ProblemSelectCountByWebAdminNotReviewed
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void ProblemSelectCountByWebAdminNotReviewed(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int accountId,
			int recentDay,
			out int count)		
		{
			count = 0;
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				accountId, recentDay, count);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
			// The count comes from the "@Count" output parameter, not from a result set.
			count = (int)cmd.Parameters["@Count"].Value;
		}

		//ProblemSelectAll
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ProblemSelectAll2(	
			[NonCommandParameter] SqlConnection connection,
			int recentDay)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				recentDay);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Problem");
			return ds;
		}

		// ProblemSelectNotReviewed
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ProblemSelectNotReviewed(	
			[NonCommandParameter] SqlConnection connection,
			int recentDay)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				recentDay);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Problem");
			return ds;
		}


		// ProblemSelectNotReviewed
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ProblemSelectNotReviewed2(	
			[NonCommandParameter] SqlConnection connection,
			int count)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				count);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Problem");
			return ds;
		}

		//ProblemSelectCountNotReviewed
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void ProblemSelectCountNotReviewed(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int recentDay,
			out int count)		
		{
			count = 0;
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				recentDay, count);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
			// The count comes from the "@Count" output parameter, not from a result set.
			count = (int)cmd.Parameters["@Count"].Value;
		}

		//ProblemSelectByDevice
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ProblemSelectByDevice(	
			[NonCommandParameter] SqlConnection connection,
			int deviceId,
			int recentDay)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				deviceId, recentDay);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Problem");
			return ds;		
		}

		//ProblemSelectLastId
		public static int ProblemSelectLastId(SqlConnection connection)
		{
			// MAX over an empty table still returns one row whose value is NULL, so this returns 0
			// both for an empty table and when no row is returned.
			string sql = "SELECT max(problem_id) problem_id FROM dbo.[Problem]";
			SqlCommand cmd = new SqlCommand(sql, connection);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Problem");
			if (ds.Tables[0].Rows.Count == 1)
			{
				DataRow dr = ds.Tables[0].Rows[0];
				if (!IsNull(dr["problem_id"]))
					return (int)dr["problem_id"];
			}
			return 0;
		}
		
		//ProblemSelectByDeviceRange
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ProblemSelectByDeviceRange(	
			[NonCommandParameter] SqlConnection connection,
			[SqlParameter(128)]			string	partId /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int recentDay)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				partId, recentDay);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Problem");
			return ds;		
		}

		//ProblemSelectBySensor
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ProblemSelectBySensor(	
			[NonCommandParameter] SqlConnection connection,
			int	sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Problem");
			return ds;
		}

		//ProblemSelectBySensor
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ProblemSelectBySensor2(	
			[NonCommandParameter] SqlConnection connection,
			int	sensorId,
			int	recentDay)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId, recentDay);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Problem");
			return ds;
		}

		//ProblemSelectById
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ProblemSelectById2(	
			[NonCommandParameter] SqlConnection connection,
			int	problemId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				problemId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Problem");
			return ds;
		}

		//ProblemUpdate
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void ProblemUpdateReviewed(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int	problemId,
			int	reviewed,
			[SqlParameter(50)]			string	reviewer /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			string comment)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				problemId, reviewed, reviewer ,comment);	
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		//ProblemSelectByTimeSpan
		public static DataSet ProblemSelectByTimeSpan ( SqlConnection connection, 
			DateTime beginDate, DateTime endDate)
		{
			// The range is half-open, from beginDate inclusive to endDate exclusive.
			string sql = 
				@"SELECT * FROM dbo.[Problem] WHERE occur_time >= @BeginDate AND occur_time < @EndDate";
			SqlCommand cmd = new SqlCommand( sql, connection);
			cmd.Parameters.Add("@BeginDate", SqlDbType.DateTime).Value= beginDate;
			cmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value= endDate;
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Problem");
			return ds;
		}

		//ProblemSelectBySensorRange
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ProblemSelectBySensorRange(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId,
			DateTime beginDate,
			DateTime endDate)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId, beginDate, endDate);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Problem");
			return ds;				
		}
		
		//ProblemSelectBySensorAndVarRange
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ProblemSelectBySensorAndVarRange(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId,
			[SqlParameter(100)]			string problemVar /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			DateTime beginDate,
			DateTime endDate)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId, problemVar, beginDate, endDate);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Problem");
			return ds;				
		}	
		
		//DeviceSelectAll
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet DeviceSelectAll(	
			[NonCommandParameter] SqlConnection connection)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Device");
			return ds;
		}

		//DeviceSelectById
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet DeviceSelectById(	
			[NonCommandParameter] SqlConnection connection,
			int	deviceId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				deviceId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Device");
			return ds;
		}

		//DeviceSelectBySensor
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet DeviceSelectBySensor(	
			[NonCommandParameter] SqlConnection connection,
			int	sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				sensorId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Device");
			return ds;
		}

		//DeviceInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void DeviceInsert(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int	id,
			[SqlParameter(64)]			string	name /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string	desc /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(128)]			string	host /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(128)]			string	wmiUser /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(172)]			string	wmiPwd /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(128)]			string	wmiAuth /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int	impLevel,
			int	authLevel,
			[SqlParameter(128)]			string	snmpRead /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(128)]			string	snmpWrite /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int	snmpVer,
			int	snmpTimeout,
			int	snmpRetry,
			int	snmpPort)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				id, name, desc, host, wmiUser, wmiPwd, wmiAuth, impLevel, authLevel,
				snmpRead, snmpWrite, snmpVer, snmpTimeout, snmpRetry, snmpPort);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}
		
		//DeviceUpdate
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void DeviceUpdate(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int	id,
			[SqlParameter(64)]			string	name /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string	desc /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(128)]			string	host /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(128)]			string	wmiUser /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(172)]			string	wmiPwd /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(128)]			string	wmiAuth /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int	impLevel,
			int	authLevel,
			[SqlParameter(128)]			string	snmpRead /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(128)]			string	snmpWrite /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int	snmpVer,
			int	snmpTimeout,
			int	snmpRetry,
			int	snmpPort)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				id, name, desc, host, wmiUser, wmiPwd, wmiAuth, impLevel, authLevel,snmpRead, snmpWrite, snmpVer, snmpTimeout, snmpRetry, snmpPort);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		//DeviceSelectCount
		public static int DeviceSelectCount(SqlConnection connection)
		{
			// COUNT(*) always gives exactly one int row, so Rows[0] exists even when there are no
			// devices.
			string sql = "SELECT count=COUNT(*) FROM dbo.Device";
			SqlCommand cmd = new SqlCommand(sql, connection);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Device");
			DataRow dr = ds.Tables[0].Rows[0];
			return (int)dr["count"];
		}

		//UpdateMonitorFlagAll 
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void UpdateMonitorFlagAll(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int monitoring)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				monitoring);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		//UpdateMonitorFlagDeviceRange 
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void UpdateMonitorFlagDeviceRange(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			[SqlParameter(512)]			string deviceIdList /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int monitoring)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				deviceIdList, monitoring);			
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}
			
				
		//ActionSelectById
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ActionSelectById(	
			[NonCommandParameter] SqlConnection connection,
			int	actionId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				actionId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Action");
			return ds;
		}

		//ActionSelectByRule
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ActionSelectByRule(	
			[NonCommandParameter] SqlConnection connection,
			int	ruleId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				ruleId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Action");
			return ds;
		}

		//ActionDeleteByIdAndReorder
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void ActionDeleteByIdAndReorder(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int actionId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				actionId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}
		
		//ActionInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void ActionInsert(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int ruleId,
			[SqlParameter(64)]			string	actionName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string actionDesc /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int actionType,
			int alertId,
			string	actionParams,
			string	actionScript,
			int	actionFlag,
			int	actionFailSeq,
			int actionRecentFail,
			int actionRecentResult,
			int actionInterval,
			DateTime actionFireTime)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				ruleId, actionName, actionDesc, actionType, alertId, actionParams, 
				actionScript, actionFlag, actionFailSeq, actionRecentFail,
				actionRecentResult, actionInterval, actionFireTime);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();			
		}
		
		//ActionUpdate
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void ActionUpdate(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int actionId,
			[SqlParameter(64)]			string	actionName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string actionDesc /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int actionType,
			int alertId,
			string	actionParams,
			SqlString actionScript,
			int	actionFlag,
			int	actionFailSeq,
			int actionRecentFail,
			int actionRecentResult,
			int actionInterval)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				actionId, actionName, actionDesc, actionType, alertId, actionParams, 
				actionScript, actionFlag, actionFailSeq, actionRecentFail,
				actionRecentResult, actionInterval);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();			
		}		

		//ActionUpdateMoveUp
		[SqlCommandMethod(CommandType.StoredProcedure)]		
		public static void ActionUpdateMoveUp(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int	actionId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				actionId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		//ActionUpdateMoveDown
		[SqlCommandMethod(CommandType.StoredProcedure)]					
		public static void ActionUpdateMoveDown(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int	actionId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				actionId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		//CounterGraphSelectAll
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet CounterGraphSelectAll(	
			[NonCommandParameter] SqlConnection connection)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "CounterGraph");
			return ds;
		}

		//CounterGraphSelectByWebAdmin
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet CounterGraphSelectByWebAdmin(	
			[NonCommandParameter] SqlConnection connection,
			int adminID)		
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				adminID);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "CounterGraph");
			return ds;
		}


		//CounterGraphDelete
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void CounterGraphDelete(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int graphId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				graphId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		//CounterGraphInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void CounterGraphInsert(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			[SqlParameter(64)]			string name /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string desc /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,			
			out int gpId)
		{
			gpId = 0;
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				name, desc, gpId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
			gpId = (int)cmd.Parameters["@GpId"].Value;
		}
		//CounterGraphUpdate
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void CounterGraphUpdate(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int graphId,
			[SqlParameter(64)]			string name /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string desc /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				graphId, name, desc);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		//CounterGraphSelectById
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet CounterGraphSelectById(	
			[NonCommandParameter] SqlConnection connection,
			int graphId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				graphId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "CounterGraph");
			return ds;
		}

		//CounterGraphPerfItemSelectInGraph
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet CounterGraphPerfItemSelectInGraph(	
			[NonCommandParameter] SqlConnection connection,
			int graphId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				graphId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "CounterGraphPerf");
			return ds;
		}
		
		//CounterGraphPerfItemSelectById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet CounterGraphPerfItemSelectById(	
			[NonCommandParameter] SqlConnection connection,
			int id)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				id);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "CounterGraphPerf");
			return ds;
		}
		
		//CounterGraphPerfUpdateScale
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void CounterGraphPerfUpdateScale(
			[NonCommandParameter] SqlConnection connection,
			int cgpId,
			SqlDouble scale,
			SqlInt32 lineColor)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				cgpId, scale, lineColor);
			cmd.ExecuteNonQuery();
		}

		//CounterGraphPerfDeleteById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void CounterGraphPerfDeleteById(	
			[NonCommandParameter] SqlConnection connection,
			int	id)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				id);
			cmd.ExecuteNonQuery();
		}

		//CounterGraphPerfInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void CounterGraphPerfInsert(	
			[NonCommandParameter] SqlConnection connection,
			int	graphId, int hpId, double scale, int lineColor)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				graphId, hpId, scale, lineColor);
			cmd.ExecuteNonQuery();
		}

		//CounterGraphPropItemSelectInGraph
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet CounterGraphPropItemSelectInGraph(
			[NonCommandParameter] SqlConnection connection,
			int graphId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				graphId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "CounterGraphProp");
			return ds;
		}
		
		//CounterGraphPropItemSelectById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet CounterGraphPropItemSelectById(	
			[NonCommandParameter] SqlConnection connection,
			int id)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				id);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "CounterGraphProp");
			return ds;
		}
		
		//CounterGraphPropUpdateScale
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void CounterGraphPropUpdateScale(
			[NonCommandParameter] SqlConnection connection,
			int cgpId,
			SqlDouble scale,
			SqlInt32 lineColor)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				cgpId, scale, lineColor);
			cmd.ExecuteNonQuery();
		}

		//CounterGraphPropDeleteById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void CounterGraphPropDeleteById(	
			[NonCommandParameter] SqlConnection connection,
			int	id)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				id);
			cmd.ExecuteNonQuery();
		}

		//CounterGraphPropInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void CounterGraphPropInsert(	
			[NonCommandParameter] SqlConnection connection,
			int	graphId, int propId, double scale, int lineColor)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				graphId, propId, scale, lineColor);
			cmd.ExecuteNonQuery();
		}

		//CounterGraphInetpItemSelectInGraph
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet CounterGraphInetpItemSelectInGraph(	
			[NonCommandParameter] SqlConnection connection,
			int graphId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				graphId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "CounterGraphInetp");
			return ds;
		}
		
		//CounterGraphInetpItemSelectById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet CounterGraphInetpItemSelectById(	
			[NonCommandParameter] SqlConnection connection,
			int id)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				id);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "CounterGraphInetp");
			return ds;
		}
		
		//CounterGraphInetpUpdateScale
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void CounterGraphInetpUpdateScale(
			[NonCommandParameter] SqlConnection connection,
			int cgiId,
			SqlDouble scale,
			SqlInt32 lineColor)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				cgiId, scale, lineColor);
			cmd.ExecuteNonQuery();
		}

		//CounterGraphInetpDeleteById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void CounterGraphInetpDeleteById(	
			[NonCommandParameter] SqlConnection connection,
			int	id)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				id);
			cmd.ExecuteNonQuery();
		}

		//CounterGraphInetpInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void CounterGraphInetpInsert(	
			[NonCommandParameter] SqlConnection connection,
			int	graphId, int ipId, double scale, int lineColor)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				graphId, ipId, scale, lineColor);
			cmd.ExecuteNonQuery();
		}

		//CounterGraphSnmpItemSelectInGraph
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet CounterGraphSnmpItemSelectInGraph(	
			[NonCommandParameter] SqlConnection connection,
			int graphId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				graphId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "CounterGraphSnmp");
			return ds;
		}
		
		//CounterGraphSnmpItemSelectById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet CounterGraphSnmpItemSelectById(	
			[NonCommandParameter] SqlConnection connection,
			int id)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				id);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "CounterGraphSnmp");
			return ds;
		}
		
		//CounterGraphSnmpUpdateScale
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void CounterGraphSnmpUpdateScale(
			[NonCommandParameter] SqlConnection connection,
			int cgsId,
			SqlDouble scale,
			SqlInt32 lineColor)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				cgsId, scale, lineColor);
			cmd.ExecuteNonQuery();
		}

		//CounterGraphSnmpDeleteById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void CounterGraphSnmpDeleteById(	
			[NonCommandParameter] SqlConnection connection,
			int	id)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				id);
			cmd.ExecuteNonQuery();
		}

		//CounterGraphSnmpInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void CounterGraphSnmpInsert(	
			[NonCommandParameter] SqlConnection connection,
			int	graphId, int sgId, double scale, int lineColor)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				graphId, sgId, scale, lineColor);
			cmd.ExecuteNonQuery();
		}


		//WmiHighPerfValueSelectRange
		public static DataSet WmiHighPerfValueSelectRange ( SqlConnection connection,
			int hpId, DateTime beginDate, DateTime endDate)
		{
			// The partition id is derived from the requested range by RangeUtil and then passed to
			// the procedure along with the same dates.
			string partId = RangeUtil.GetPartId(beginDate, endDate);

			return WmiHighPerfValueSelectRange(connection, hpId, partId, beginDate, endDate);
		}

		//WmiHighPerfValueSelectRange
		[SqlCommandMethod(CommandType.StoredProcedure)]
		private static DataSet WmiHighPerfValueSelectRange(	
			[NonCommandParameter] SqlConnection connection,
			int hpId,
			[SqlParameter(128)]			string partId /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			DateTime beginDate,
			DateTime endDate)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				hpId, partId, beginDate, endDate);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WmiHighPerfValue");
			return ds;				
		}
		
		//WmiHighPerfSelectBySensor		
		[SqlCommandMethod(CommandType.StoredProcedure)]			
		public static DataSet WmiHighPerfSelectBySensor(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WmiHighPerf");
			return ds;
		}
		
		//WmiHighPerfSelectByDevice
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet WmiHighPerfSelectByDevice(	
			[NonCommandParameter] SqlConnection connection,
			int deviceId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				deviceId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WmiHighPerf");
			return ds;
		}
		//WmiHighPerfSelectById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet WmiHighPerfSelectById(	
			[NonCommandParameter] SqlConnection connection,
			int hpId)		
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				hpId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WmiHighPerf");
			return ds;
		}
		
		//WmiHighPerfSelectByName
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet WmiHighPerfSelectByName(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId,
			[SqlParameter(64)]			string perfName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,	
				sensorId, perfName);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WmiHighPerf");
			return ds;
		}

		//WmiHighPerfUpdateScale
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void WmiHighPerfUpdateScale(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int hpId,
			double scale)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				hpId, scale);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}
		
		//WmiHighPerfInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void WmiHighPerfInsert(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int sensorId,
			[SqlParameter(64)]			string perfName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(100)]			string perfVar /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(128)]			string perfClass /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(64)]			string perfKey /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string perfInst /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(64)]			string perfProperty /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(32)]			string unit /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			double scale,
			[SqlParameter(20)]			string valueType /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			out int hpId)
		{
			hpId = 0;
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId, perfName, perfVar, perfClass, perfKey, perfInst, 
				perfProperty, unit, scale, valueType, hpId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
			hpId = (int)cmd.Parameters["@HpId"].Value;
		}

		//WmiHighPerfDeleteById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void WmiHighPerfDeleteById(	
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int	hpId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				hpId);
			if (transaction != null) cmd.Transaction = transaction;
			// The timeout is 300 seconds, as with the other counter deletes, which can take well
			// beyond the default.
			cmd.CommandTimeout = 300;
			cmd.ExecuteNonQuery();
		}	

		// UnitChangeSelectAll
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet UnitChangeSelectAll(	
			[NonCommandParameter] SqlConnection connection)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "UnitChange");
			return ds;
		}
		
		// UnitChangeSelectById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet UnitChangeSelectById(	
			[NonCommandParameter] SqlConnection connection,
			int unitId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				unitId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "UnitChange");
			return ds;
		}

		// UnitChangeSelectByUnitName
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet UnitChangeSelectByUnitName(	
			[NonCommandParameter] SqlConnection connection,
			[SqlParameter(32)]			string unitName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				unitName);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "UnitChange");
			return ds;
		}

		// UnitChangeInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void UnitChangeInsert(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			[SqlParameter(32)]			string unitName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(32)]			string unitNameChange /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int unitCalc,
			double unitValue)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				unitName, unitNameChange, unitCalc, unitValue);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		// UnitChangeUpdate
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void UnitChangeUpdate(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int unitId,
			[SqlParameter(32)]			string unitName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(32)]			string unitNameChange /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int unitCalc,
			double unitValue)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				unitId, unitName, unitNameChange, unitCalc, unitValue);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		// UnitChangeDeleteById
			[SqlCommandMethod(CommandType.StoredProcedure)]	
			public static void UnitChangeDeleteById(
				[NonCommandParameter] SqlConnection connection,
				[NonCommandParameter] SqlTransaction transaction,
				int	ucId)
			{
				SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
					ucId);
				if (transaction != null) cmd.Transaction = transaction;
				cmd.ExecuteNonQuery();
			}


		// WmiPropertySelectByDevice
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet WmiPropertySelectByDevice(	
			[NonCommandParameter] SqlConnection connection,
			int deviceId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				deviceId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WmiProperty");
			return ds;
		}

		// WmiPropertySelectBySensor
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet WmiPropertySelectBySensor(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WmiProperty");
			return ds;
		}

		//WmiPropertyValueSelectRange
		public static DataSet WmiPropertyValueSelectRange(SqlConnection connection,
			int propId, DateTime beginDate, DateTime endDate)
		{
			// The partition id is derived from the dates in the same way as for the WMI
			// performance values.
			string partId = RangeUtil.GetPartId(beginDate, endDate);

			return WmiPropertyValueSelectRange(connection, propId, partId, beginDate, endDate);
		}

		//WmiPropertyValueSelectRange
		[SqlCommandMethod(CommandType.StoredProcedure)]
		private static DataSet WmiPropertyValueSelectRange(	
			[NonCommandParameter] SqlConnection connection,
			int propId,
			[SqlParameter(128)]			string partId /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			DateTime beginDate,
			DateTime endDate)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,	
				propId, partId, beginDate, endDate);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WmiPropertyValue");
			return ds;				
		}

		// WmiPropertySelectById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet WmiPropertySelectById(	
			[NonCommandParameter] SqlConnection connection,
			int propId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				propId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WmiProperty");
			return ds;
		}

		// WmiPropertyUpdateScale
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void WmiPropertyUpdateScale(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int propId,
			double scale)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				propId, scale);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		// WmiPropertyInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void WmiPropertyInsert(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int sensorId,
			[SqlParameter(64)]			string propName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(100)]			string propVar /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int valueType,
			[SqlParameter(32)]			string unit /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			double scale,
			[SqlParameter(255)]			string propPath /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(64)]			string wmiProperty /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(128)]			string wmiNamespace /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string propInst /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			out int propId)
		{
			propId = 0;
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId, propName, propVar, valueType, unit, scale, propPath,
				wmiProperty, wmiNamespace, propInst, propId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
			propId = (int)cmd.Parameters["@PropId"].Value;
		}

		// WmiPropertyDeleteById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void WmiPropertyDeleteById(	
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int	propId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				propId);
			if (transaction != null) cmd.Transaction = transaction;
			// The timeout is 300 seconds, allowing for a long-running property delete.
			cmd.CommandTimeout = 300;
			cmd.ExecuteNonQuery();
		}

		// WmiEventInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void WmiEventInsert(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int sensorId,
			[SqlParameter(64)]			string evtName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(100)]			string evtVar /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(64)]			string evtLogfile /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string evtSource /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			out int evtId)
		{
			evtId = 0;
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId, evtName, evtVar, evtLogfile, evtSource, evtId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
			evtId = (int)cmd.Parameters["@EvtId"].Value;
		}

		// WmiEventDeleteById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void WmiEventDeleteById(	
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int	eventId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				eventId);
			if (transaction != null) cmd.Transaction = transaction;
			// The timeout is 300 seconds, allowing for a long-running event delete.
			cmd.CommandTimeout = 300;
			cmd.ExecuteNonQuery();
		}

		// WmiEventSelectById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet WmiEventSelectById(	
			[NonCommandParameter] SqlConnection connection,
			int eventId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				eventId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WmiEvent");
			return ds;
		}
		
		// WmiEventSelectBySensor
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet WmiEventSelectBySensor(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WmiEvent");
			return ds;
		}
		
		// WmiEventValueSelectByWebAdmin
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet WmiEventValueSelectByWebAdmin(	
			[NonCommandParameter] SqlConnection connection,
			int accountId,
			int recentDay)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				accountId, recentDay);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WmiEventValue");
			return ds;	
		}

		// WmiEventValueSelectAll
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet WmiEventValueSelectAll(	
			[NonCommandParameter] SqlConnection connection,
			int recentDay)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				recentDay);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WmiEventValue");
			return ds;
		}

		// WmiEventValueSelectByDevice
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet WmiEventValueSelectByDevice(	
			[NonCommandParameter] SqlConnection connection,
			int deviceId,
			int recentDay)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				deviceId, recentDay);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WmiEventValue");
			return ds;
		}

		// WmiEventValueSelectBySensor
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet WmiEventValueSelectBySensor(	
			[NonCommandParameter] SqlConnection connection,
			int	sensorId,
			int recentDay)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId, recentDay);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WmiEventValue");
			return ds;
		}
		
		// WmiEventValueSelectById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet WmiEventValueSelectById2(	
			[NonCommandParameter] SqlConnection connection,
			int evtvId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				evtvId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WmiEventValue");
			return ds;
		}
		
		public static DataSet WmiEventValueSelectSensorRange ( SqlConnection connection,
			int sensorId, DateTime beginDay, DateTime endDay)
		{
			// Rows are joined to WmiEvent to filter by sensor and to pick up the log file name.
			// The range is half-open and the rows come back newest first.
			string sql = "SELECT w.evtv_id, w.evt_id, w.event_datetime, w.event_source, " +
				"w.event_category, w.event_type, w.event_user, w.event_computer, " +
				"w.event_desc, w.collect_time, e.evt_logfile " +
				"FROM dbo.WmiEventValue w, dbo.WmiEvent e WHERE e.s_id = @SensorId AND " +
				"w.evt_id = e.evt_id AND event_datetime >= @BeginDay AND " + 
				"event_datetime < @EndDay ORDER BY w.event_datetime DESC";
			SqlCommand cmd = new SqlCommand( sql, connection);
			cmd.Parameters.Add("@SensorId", SqlDbType.Int).Value= sensorId;
			cmd.Parameters.Add("@BeginDay", SqlDbType.DateTime).Value= beginDay;
			cmd.Parameters.Add("@EndDay", SqlDbType.DateTime).Value= endDay;
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WmiEventValue");
			return ds;
		}

		// WmiEventValueSelectByDeviceRange
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet WmiEventValueSelectByDeviceRange(	
			[NonCommandParameter] SqlConnection connection,
			[SqlParameter(128)]			string partId /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int recentDay)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				partId, recentDay);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WmiEventValue");
			return ds;		
		}
					
		// DeviceFlowMapSelectAll
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet DeviceFlowMapSelectAll(	
			[NonCommandParameter] SqlConnection connection)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "DeviceFlowMap");
			return ds;
		}

		// DeviceFlowMapSelectById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet DeviceFlowMapSelectById(	
			[NonCommandParameter] SqlConnection connection,
			Guid mapId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				mapId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "DeviceFlowMap");
			return ds;
		}

		// DeviceFlowMapSelectById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet DeviceFlowMapSelectById2(	
			[NonCommandParameter] SqlConnection connection,
			Guid mapId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				mapId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "DeviceFlowMap");
			return ds;
		}

		// DeviceFlowMapSelectByWebAdmin
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet DeviceFlowMapSelectByWebAdmin(	
			[NonCommandParameter] SqlConnection connection,
			int adminId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				adminId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "DeviceFlowMap");
			return ds;
		}
		
		// DeviceProblemSelect
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet DeviceProblemSelect(	
			[NonCommandParameter] SqlConnection connection,
			[SqlParameter(512)]			string deviceIdList /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				deviceIdList);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "DeviceProblemNotReviewed");
			return ds;
		}

		// DeviceFlowMapInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void DeviceFlowMapInsert(	
			[NonCommandParameter] SqlConnection connection,
			Guid mapId,
			[SqlParameter(100)]			string mapName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string mapDesc /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			string mapData,
			int defaultOpen,
			string deviceList,
			string groupList)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				mapId, mapName, mapDesc, mapData, defaultOpen, deviceList, 
				groupList);
			cmd.ExecuteNonQuery();
		}

		// DeviceFlowMapUpdate
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void DeviceFlowMapUpdateByGuid(	
			[NonCommandParameter] SqlConnection connection,
			Guid mapId,
			[SqlParameter(100)]			string mapName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string mapDesc /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int defaultOpen)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				mapId, mapName, mapDesc, defaultOpen);
			cmd.ExecuteNonQuery();
		}

		// DeviceFlowMapDelete
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void DeviceFlowMapDeleteByGuid(	
			[NonCommandParameter] SqlConnection connection,
			Guid mapId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				mapId);
			cmd.ExecuteNonQuery();
		}
		
		// SnmpGetSelectByDevice
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet SnmpGetSelectByDevice(	
			[NonCommandParameter] SqlConnection connection,
			int deviceId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				deviceId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "SnmpGet");
			return ds;
		}

		// SnmpGetSelectBySensor
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet SnmpGetSelectBySensor(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "SnmpGet");
			return ds;
		}

		//SnmpGetValueSelectRange
		public static DataSet SnmpGetValueSelectRange(SqlConnection connection,
			int sgId, DateTime beginDate, DateTime endDate)
		{
			// The partition id is derived from the dates in the same way as for the WMI
			// performance values.
			string partId = RangeUtil.GetPartId(beginDate, endDate);

			return SnmpGetValueSelectRange(connection, sgId, partId, beginDate, endDate);
		}

		//SnmpGetValueSelectRange
		[SqlCommandMethod(CommandType.StoredProcedure)]
		private static DataSet SnmpGetValueSelectRange(	
			[NonCommandParameter] SqlConnection connection,
			int sgId,
			[SqlParameter(128)]			string partId /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			DateTime beginDate,
			DateTime endDate)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				sgId, partId, beginDate, endDate);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "SnmpGetValue");
			return ds;				
		}	

		// SnmpGetSelectById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet SnmpGetSelectById(	
			[NonCommandParameter] SqlConnection connection,
			int sgId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sgId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "SnmpGet");
			return ds;
		}

		// SnmpGetUpdateScale
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void SnmpGetUpdateScale(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int sgId,
			double scale)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sgId, scale);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		// SnmpGetDeleteById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void SnmpGetDeleteById(	
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int	sgId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				sgId);
			if (transaction != null) cmd.Transaction = transaction;
			// The timeout is 300 seconds, allowing for a long-running SNMP get delete.
			cmd.CommandTimeout = 300;
			cmd.ExecuteNonQuery();
		}

		// SnmpGetInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void SnmpGetInsert(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int sensorId,
			[SqlParameter(64)]			string snmpName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(100)]			string snmpVar /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string snmpOid /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string snmpOidText /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string snmpInst /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int snmpValueType,
			int snmpCmpMethod,
			[SqlParameter(32)]			string unit /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			double scale,
			out int sgId)
		{
			sgId = 0;
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId, snmpName, snmpVar, snmpOid, snmpOidText, snmpInst, 
				snmpValueType, snmpCmpMethod, unit, scale, sgId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
			sgId = (int)cmd.Parameters["@SgId"].Value;
		}

		// DeviceMapSelectAll
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet DeviceMapSelectAll(	
			[NonCommandParameter] SqlConnection connection)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "DeviceMap");
			return ds;
		}
		
		// DeviceMapSelectFolderById 
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet DeviceMapSelectFolderById(	
			[NonCommandParameter] SqlConnection connection,
			int deviceId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				deviceId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "DeviceMap");
			return ds;
		}
		
		// DeviceMapSelectFolderByParentId
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet DeviceMapSelectFolderByParentId(	
			[NonCommandParameter] SqlConnection connection,
			int deviceId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				deviceId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "DeviceMap");
			return ds;
		}

		// DeviceMapInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void DeviceMapInsert(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int	child,
			int	nextSib,
			int	prevSib,
			int	parent,
			[SqlParameter(64)]			string	dispName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int itemType,
			out int deviceId)
		{
			deviceId = 0;
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				child, nextSib, prevSib, parent, dispName, itemType, deviceId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
			deviceId = (int)cmd.Parameters["@DeviceId"].Value;
		}
		
		// DeviceMapUpdate
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void DeviceMapUpdate(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int deviceId,
			SqlInt32 parentId,
			[SqlParameter(64)]			SqlString displayName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				deviceId, parentId, displayName);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		// DeviceMapDeleteById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void DeviceMapDeleteById(
			[NonCommandParameter] SqlConnection connection,
			int deviceId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				deviceId);
			// The timeout is 500 seconds, as with SensorDeleteById, because deleting a device or
			// folder can exceed the default.
			cmd.CommandTimeout = 500;
			cmd.ExecuteNonQuery();
		}

		// AlertSelectAll
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet AlertSelectAll(	
			[NonCommandParameter] SqlConnection connection)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Alert");
			return ds;
		}
		
		// AlertSelectById 
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet AlertSelectById(	
			[NonCommandParameter] SqlConnection connection,
			int alertId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				alertId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Alert");
			return ds;
		}
		
		// AlertDeleteById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void AlertDeleteById(
			[NonCommandParameter] SqlConnection connection,
			int alertId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				alertId);
			cmd.ExecuteNonQuery();
		}

		// AlertInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void AlertInsert(
			[NonCommandParameter] SqlConnection connection,
			[SqlParameter(64)]			string alertName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string alertDesc /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			string alertParam,
			int	atId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				alertName, alertDesc, alertParam, atId);
			cmd.ExecuteNonQuery();
		}

		// AlertUpdate
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void AlertUpdate(
			[NonCommandParameter] SqlConnection connection,
			int alertId,
			[SqlParameter(64)]			string alertName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string alertDesc /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			string alertParam)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				alertId, alertName, alertDesc, alertParam);
			cmd.ExecuteNonQuery();
		}
		
		// AlertTmplateSelectAll
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet AlertTmplateSelectAll(	
			[NonCommandParameter] SqlConnection connection)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "AlertTmplate");
			return ds;
		}
		
		// AlertTmplateSelectById 
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet AlertTmplateSelectById(	
			[NonCommandParameter] SqlConnection connection,
			int AlertTmpId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				AlertTmpId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "AlertTmplate");
			return ds;
		}
		
		// AlertTmplateInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void AlertTmplateInsert(
			[NonCommandParameter] SqlConnection connection,
			[SqlParameter(64)]			string atName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string atDesc /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			string atScript)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				atName, atDesc, atScript);
			cmd.ExecuteNonQuery();
		}

		// AlertTmplateUpdate
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void AlertTmplateUpdate(
			[NonCommandParameter] SqlConnection connection,
			int atId,
			[SqlParameter(64)]			string atName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string atDesc /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			string atScript)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				atId, atName, atDesc, atScript);
			cmd.ExecuteNonQuery();
		}
		
		// AlertTmplateDeleteById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void AlertTmplateDeleteById(
			[NonCommandParameter] SqlConnection connection,
			int alertTmpId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				alertTmpId);
			cmd.ExecuteNonQuery();
		}

		// WebTemp
		public static string WebTempSelectValueById(SqlConnection connection, Guid id)
		{
			string sql = "SELECT wt_value FROM dbo.WebTemp WHERE wt_id = @ID";
			SqlCommand cmd = new SqlCommand(sql, connection);
			cmd.Parameters.Add("@ID", System.Data.SqlDbType.UniqueIdentifier).Value = id;
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WebTemp");
			// An unknown id gives "" rather than null. A stored NULL wt_value makes the string
			// cast throw.
			if (ds.Tables[0].Rows.Count > 0)
			{
				return (string)ds.Tables[0].Rows[0]["wt_value"];
			}
			else
			{
				return "";
			}
		}
			
		public static void WebTempInsert(SqlConnection connection, Guid id, string wtValue)
		{
			// The insert lists no column names, so it depends on the WebTemp column order being
			// id, value, time. GETDATE() stamps the row with the server clock that
			// WebTempDeleteOld compares against.
			string sql = "INSERT INTO dbo.WebTemp VALUES (@ID, @WTVALUE, GETDATE())";
			SqlCommand cmd = new SqlCommand(sql, connection);
			cmd.Parameters.Add("@ID", System.Data.SqlDbType.UniqueIdentifier).Value = id;
			cmd.Parameters.Add("@WTVALUE", System.Data.SqlDbType.Text).Value = wtValue;
			cmd.ExecuteNonQuery();
		}
		
		public static void WebTempDeleteOld(SqlConnection connection)
		{
			// DATEDIFF(dd, ...) counts midnight boundaries crossed, not elapsed hours. A row
			// written at 23:59 is dropped on the 16th calendar day after it, even though fewer
			// than 16 full days have passed.
			string sql = "DELETE FROM dbo.WebTemp WHERE DATEDIFF(dd, wt_time, GETDATE()) > 15";
			SqlCommand cmd = new SqlCommand(sql, connection);
			cmd.ExecuteNonQuery();
		}
		
		// ReportWinCpuStatus
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet ReportWinCpuStatus(
			[NonCommandParameter] SqlConnection connection,
			int sensorId,
			DateTime beginDate,
			DateTime endDate,
			out int total,
			out int good,
			out int poor)
		{
			total = 0;
			good = 0;
			poor = 0;
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				sensorId, beginDate, endDate, total, good, poor);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WinCpuStatus");
			// Output parameters are read only after Fill has consumed and closed the result
			// reader. Before that point their values are not yet available.
			total = (int)cmd.Parameters["@Total"].Value;
			good = (int)cmd.Parameters["@Good"].Value;
			poor = (int)cmd.Parameters["@Poor"].Value;
			return ds;
		}

		// ReportWinMemStatus
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet ReportWinMemStatus(
			[NonCommandParameter] SqlConnection connection,
			int sensorId,
			DateTime beginDate,
			DateTime endDate,
			out int total,
			out int good,
			out int poor)
		{
			total = 0;
			good = 0;
			poor = 0;
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				sensorId, beginDate, endDate, total, good, poor);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WinMemStatus");
			// Same ordering rule: the three counts are read after Fill closes the reader.
			total = (int)cmd.Parameters["@Total"].Value;
			good = (int)cmd.Parameters["@Good"].Value;
			poor = (int)cmd.Parameters["@Poor"].Value;
			return ds;
		}

		// ReportWinDiskStatus
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet ReportWinDiskStatus(
			[NonCommandParameter] SqlConnection connection,
			int sensorId,
			DateTime beginDate,
			DateTime endDate,
			out int total,
			out int good,
			out int poor)
		{
			total = 0;
			good = 0;
			poor = 0;
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				sensorId, beginDate, endDate, total, good, poor);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WinDiskStatus");
			// Same ordering rule: the three counts are read after Fill closes the reader.
			total = (int)cmd.Parameters["@Total"].Value;
			good = (int)cmd.Parameters["@Good"].Value;
			poor = (int)cmd.Parameters["@Poor"].Value;
			return ds;
		}

		// ReportWinProcCpuCounter
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet ReportWinProcCpuCounter(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WinProcCpuCounter");
			return ds;
		}

		// ReportWinProcMemCounter
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet ReportWinProcMemCounter(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WinProcMemCounter");
			return ds;
		}

		// ReportWinNetworkInCounter
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet ReportWinNetworkInCounter(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WinNetworkInCounter");
			return ds;
		}

		// ReportWinNetworkOutCounter
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet ReportWinNetworkOutCounter(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "WinNetworkOutCounter");
			return ds;
		}

		// ReportUnixCpuStatus
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet ReportUnixCpuStatus(
			[NonCommandParameter] SqlConnection connection,
			int sensorId,
			DateTime beginDate,
			DateTime endDate,
			out int total,
			out int good,
			out int poor)
		{
			total = 0;
			good = 0;
			poor = 0;
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				sensorId, beginDate, endDate, total, good, poor);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "UnixCpuStatus");
			// Same ordering rule: the three counts are read after Fill closes the reader.
			total = (int)cmd.Parameters["@Total"].Value;
			good = (int)cmd.Parameters["@Good"].Value;
			poor = (int)cmd.Parameters["@Poor"].Value;
			return ds;
		}

		// ReportUnixMemStatus
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet ReportUnixMemStatus(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId,
			DateTime beginDate,
			DateTime endDate,
			out int total,
			out int good,
			out int poor)
		{
			total = 0;
			good = 0;
			poor = 0;
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				sensorId, beginDate, endDate, total, good, poor);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "UnixMemStatus");
			// Same ordering rule: the three counts are read after Fill closes the reader.
			total = (int)cmd.Parameters["@Total"].Value;
			good = (int)cmd.Parameters["@Good"].Value;
			poor = (int)cmd.Parameters["@Poor"].Value;
			return ds;
		}

		// ReportUnixDiskStatus
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet ReportUnixDiskStatus(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId,
			DateTime beginDate,
			DateTime endDate,
			out int total,
			out int good,
			out int poor)
		{
			total = 0;
			good = 0;
			poor = 0;
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				sensorId, beginDate, endDate, total, good, poor);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "UnixDiskStatus");
			// Same ordering rule: the three counts are read after Fill closes the reader.
			total = (int)cmd.Parameters["@Total"].Value;
			good = (int)cmd.Parameters["@Good"].Value;
			poor = (int)cmd.Parameters["@Poor"].Value;
			return ds;
		}

		// ReportUnixLoadAverage
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet ReportUnixLoadAverage(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "UnixLoadAverage");
			return ds;
		}

		// ReportUnixProcCntCounter
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet ReportUnixProcCntCounter(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "UnixProcCntCounter");
			return ds;
		}

		// ReportUnixNetworkInCounter
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet ReportUnixNetworkInCounter(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "UnixNetInCounter");
			return ds;
		}

		// ReportUnixNetworkOutCounter
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet ReportUnixNetworkOutCounter(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "UnixNetOutCounter");
			return ds;
		}

		// ReportUnixNetworkInError
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet ReportUnixNetworkInError(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "UnixNetInError");
			return ds;
		}

		// ReportUnixNetworkOutError
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet ReportUnixNetworkOutError(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "UnixNetOutError");
			return ds;
		}

		// ReportSelectAll
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet ReportSelectAll(	
			[NonCommandParameter] SqlConnection connection)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Reports");
			return ds;
		}
		
		// ReportSelectById 
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet ReportSelectById(	
			[NonCommandParameter] SqlConnection connection,
			Guid reportId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				reportId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Report");
			return ds;
		}
		
		// ReportDeleteById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void ReportDeleteById(
			[NonCommandParameter] SqlConnection connection,
			Guid reportId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				reportId);
			cmd.ExecuteNonQuery();
		}

		public static void ReportInsert(SqlConnection connection, 
			Guid rpId,
			[SqlParameter(50)]			string rpName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(100)]			string rpDesc /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(64)]			string rpSensorName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(100)]			string rpReport /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(1024)]		string rpUrl /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			string rpValue, int rpType, int rpDoc, string rpAlertIds)
		{
			// Every value goes in as a parameter. The Text and NVarChar types are set by hand
			// because this method does not go through SqlCommandGenerator.
			string sql = "INSERT INTO dbo.Report(" +
				"rp_id, " + "rp_name, " + 
				"rp_desc, " + "rp_sensorname, " +
				"rp_report, " + "rp_url, " + 
				"rp_value, " + "rp_type, " + 
				"rp_doc, " + "rp_alertids)" + " VALUES (@RpId, @RpName, " +
				"@RpDesc, @RpSensorName, @RpReport, @RpUrl, @RpValue, @RpType, " +
				"@RpDoc, @RpAlertIds)";
			SqlCommand cmd = new SqlCommand(sql, connection);
			cmd.Parameters.Add("@RpId", SqlDbType.UniqueIdentifier).Value = rpId;
			cmd.Parameters.Add("@RpName", SqlDbType.NVarChar).Value = rpName;
			cmd.Parameters.Add("@RpDesc", SqlDbType.NVarChar).Value = rpDesc;
			cmd.Parameters.Add("@RpSensorName", SqlDbType.NVarChar).Value = rpSensorName;
			cmd.Parameters.Add("@RpReport", SqlDbType.NVarChar).Value = rpReport;
			cmd.Parameters.Add("@RpUrl", SqlDbType.NVarChar).Value = rpUrl;
			// SqlDbType.Text is the legacy large-text type and has no length limit in the
			// parameter.
			cmd.Parameters.Add("@RpValue", SqlDbType.Text).Value = rpValue;
			cmd.Parameters.Add("@RpType", SqlDbType.Int).Value = rpType;
			cmd.Parameters.Add("@RpDoc", SqlDbType.Int).Value = rpDoc;
			cmd.Parameters.Add("@RpAlertIds", SqlDbType.NVarChar).Value = rpAlertIds;
			cmd.ExecuteNonQuery();
		}

		public static void ReportUpdate(SqlConnection connection, 
			Guid rpId,
			[SqlParameter(100)]			string rpDesc /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			string rpValue, int rpDoc, string rpAlertIds)
		{
			// Only the description, value, document flag and alert ids change. The name, sensor
			// name, report, URL and type stay as they were inserted.
			string sql = "UPDATE dbo.Report SET" + 
				" rp_desc = @RpDesc," +
				" rp_value = @RpValue," +
				" rp_doc = @RpDoc," +
				" rp_alertids = @RpAlertIds WHERE rp_id = @RpId";
			SqlCommand cmd = new SqlCommand(sql, connection);
			cmd.Parameters.Add("@RpId", SqlDbType.UniqueIdentifier).Value = rpId;
			cmd.Parameters.Add("@RpDesc", SqlDbType.NVarChar).Value = rpDesc;
			cmd.Parameters.Add("@RpValue", SqlDbType.Text).Value = rpValue;
			cmd.Parameters.Add("@RpDoc", SqlDbType.Int).Value = rpDoc;
			cmd.Parameters.Add("@RpAlertIds", SqlDbType.NVarChar).Value = rpAlertIds;
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// The public overload owns the connection's lifetime: it opens the connection, writes the
		/// notification and always closes it. The caller must pass a closed connection.
		/// </summary>
		public static void StaNotifyInsert (SqlConnection connection,
			Sosp.NotifyCode notifyCode, int notifyValue, string notifySource)
		{
			try 
			{
				connection.Open();
				// The notify value is sent as text because the procedure's value parameter is a
				// 64-character string. The enum is cast to its numeric code, such as 230 for
				// DeviceModify.
				StaNotifyInsert(connection, notifySource, (int) notifyCode, 
					notifyValue.ToString());
			}
			finally
			{
				connection.Close();
			}	

		}
	
		// StaNotifyInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		private static void StaNotifyInsert(
			[NonCommandParameter] SqlConnection connection,
			[SqlParameter(32)]			string notifySource /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int notifyCode,
			[SqlParameter(64)]			string notifyValue /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				notifySource, notifyCode, notifyValue);
			cmd.ExecuteNonQuery();
		}


		public static int SvcNotifySelectLastId(SqlConnection connection)
		{
			// Same rule as ProblemSelectLastId: an empty notification table gives a NULL maximum,
			// and this returns 0.
			string sql = "SELECT max(notify_id) notify_id FROM dbo.SvcNotification";
			SqlCommand cmd = new SqlCommand(sql, connection);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "SvcNotification");
			if (ds.Tables[0].Rows.Count == 1)
			{
				DataRow dr = ds.Tables[0].Rows[0];
				if (!IsNull(dr["notify_id"]))
					return (int)dr["notify_id"];
			}
			return 0;
		}

		// SvcNotifySelectRange
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SvcNotifySelectRange(	
			[NonCommandParameter] SqlConnection connection,
			int notifyId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				notifyId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "SvcNotification");
			return ds;
		}
		
		// SvcNotifySelectLastCount
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static  DataSet SvcNotifySelectLastCount(
			[NonCommandParameter] SqlConnection connection,
			int count)
		{
			// count is an int, so only digits or a minus sign can reach the TOP clause. Zero
			// returns no rows, and a negative value is rejected by SQL Server.
			string sql = string.Format( 
				"SELECT TOP {0} * FROM dbo.SvcNotification ORDER BY notify_id DESC", count);
			SqlCommand cmd = new SqlCommand(sql, connection);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "SvcNotification");
			return ds;
		}

		// CheckUp
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet CheckUpSelectAll(	
			[NonCommandParameter] SqlConnection connection)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "CheckUp");
			return ds;
		}
		
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet CheckUpSelectById(	
			[NonCommandParameter] SqlConnection connection,
			int	checkUpId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				checkUpId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "CheckUp");
			return ds;
		}
		
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void CheckUpDeleteById(
			[NonCommandParameter] SqlConnection connection,
			int	checkUpId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				checkUpId);
			cmd.ExecuteNonQuery();
		}
		
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void CheckUpInsert(
			[NonCommandParameter] SqlConnection connection,
			int	checkupType,
			DateTime checkupStart,
			DateTime checkupEnd)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				checkupType, checkupStart, checkupEnd);
			cmd.ExecuteNonQuery();
		}


		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void CheckUpUpdate(
			[NonCommandParameter] SqlConnection connection,
			int checkupId,
			int checkupType,
			DateTime checkupStart,
			DateTime checkupEnd)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				checkupId, checkupType, checkupStart, checkupEnd);
			cmd.ExecuteNonQuery();
		}
		
		
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet InternetProtocolSelectById(	
			[NonCommandParameter] SqlConnection connection,
			int ipId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				ipId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "InternetProtocol");
			return ds;
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet InternetProtocolSelectBySensor(	
			[NonCommandParameter] SqlConnection connection,
			int sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "InternetProtocol");
			return ds;
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void InternetProtocolUpdateScale(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int ipId,
			double scale)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				ipId, scale);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}
		
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static int InternetProtocolInsert(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int sensorId,
			[SqlParameter(64)]			string ipName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(100)]			string ipVar /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			string ipConfig,
			[SqlParameter(32)]			string ipUnit /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			double ipScale,
			[SqlParameter(30)]			string ipInst /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(128)]			string ipHost /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId, ipName, ipVar, ipConfig, ipUnit, ipScale, ipInst, ipHost);
			if (transaction != null) cmd.Transaction = transaction;
			// The new id comes back as the first column of the first row, and it is expected to be
			// a boxed decimal. Any other numeric type makes the (decimal) unbox throw
			// InvalidCastException.
			object obj;
			obj = cmd.ExecuteScalar();
			return Decimal.ToInt32((decimal)obj);
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void InternetProtocolUpdate(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int ipId,
			[SqlParameter(64)]			string ipName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(100)]			string ipVar /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			string ipConfig,
			[SqlParameter(32)]			string ipUnit /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			double ipScale,
			[SqlParameter(30)]			string ipInst /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(128)]			string ipHost /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				ipId, ipName, ipVar, ipConfig, ipUnit, ipScale, ipInst, ipHost);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void InternetProtocolDelete(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int ipId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				ipId);
			if (transaction != null) cmd.Transaction = transaction;
			// The timeout is 300 seconds, allowing for a long-running internet-protocol delete.
			cmd.CommandTimeout = 300;
			cmd.ExecuteNonQuery();
		}

		// InetValueSelectRange
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet InternetProtocolValueSelectRange(	
			[NonCommandParameter] SqlConnection connection,
			int ipId,
			DateTime beginDate,
			DateTime endDate)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null,
				ipId, beginDate, endDate);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "InternetProtocolValue");
			return ds;
		}

		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet Action2SelectById(		
			[NonCommandParameter] SqlConnection connection,
			int	actionId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				actionId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Action");
			return ds;
		}
		
		//Action2SelectByRule
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet Action2SelectByRule(		
			[NonCommandParameter] SqlConnection connection,
			int	ruleId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				ruleId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Action");
			return ds;
		}
		
		//Action2DeleteByIdAndReorder
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void Action2DeleteByIdAndReorder(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int actionId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				actionId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}
		
		// Action2Insert
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void Action2Insert(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int ruleId,
			[SqlParameter(64)]			string	actionName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string actionDesc /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int actionType,
			int alertId,
			string	actionParams,
			string	actionScript)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				ruleId, actionName, actionDesc, actionType, alertId, actionParams, 
				actionScript);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();			
		}
		
		// Action2Update
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void Action2Update(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int actionId,
			[SqlParameter(64)]			string	actionName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			[SqlParameter(255)]			string actionDesc /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int actionType,
			int alertId,
			string	actionParams,
			SqlString actionScript)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				actionId, actionName, actionDesc, actionType, alertId, actionParams, 
				actionScript);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();			
		}		
		
		//Action2UpdateMoveUp
		[SqlCommandMethod(CommandType.StoredProcedure)]					
		public static void Action2UpdateMoveUp(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int	actionId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				actionId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		//Action2UpdateMoveDown
		[SqlCommandMethod(CommandType.StoredProcedure)]							
		public static void Action2UpdateMoveDown(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int	actionId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				actionId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		// RuleSelectBySensor
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet RuleSelectBySensor(	
			[NonCommandParameter] SqlConnection connection,
			int	sensorId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Rule");
			return ds;
		}
		
		// RuleSelectById 
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet RuleSelectById(	
			[NonCommandParameter] SqlConnection connection,
			int	ruleId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				ruleId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Rule");
			return ds;
		}	

		// RuleSelectByCounter
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static DataSet RuleSelectByCounter(	
			[NonCommandParameter] SqlConnection connection,
			[SqlParameter(32)]			string counterType /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int counterId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				counterType, counterId);
			SqlDataAdapter adpt = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			adpt.Fill(ds, "Rule");
			return ds;
		}

		// RuleUpdate
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void RuleUpdate(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int	ruleId,
			[SqlParameter(64)]			string	ruleName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int	ruleType,
			string	ruleConfig,
			string	ruleScript,
			int	ruleApply,
			int counterId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				ruleId, ruleName, ruleType, ruleConfig, ruleScript, ruleApply, counterId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();			
		}

		// RuleDeleteById
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void RuleDeleteById(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int	ruleId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				ruleId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}

		// RuleInsert
		[SqlCommandMethod(CommandType.StoredProcedure)]	
		public static void RuleInsert(
			[NonCommandParameter] SqlConnection connection,
			[NonCommandParameter] SqlTransaction transaction,
			int	sensorId,
			[SqlParameter(64)]			string	ruleName /*SA* Special care should be taken with parameters of this type / size.  Often, it is necessary to specify the size explicitly (in line with the data in your database) */,
			int ruleType,
			string	ruleConfig,
			string	ruleScript,
			int	ruleApply,
			SqlString counterType,
			SqlInt32 counterId)
		{
			SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, 
				sensorId, ruleName, ruleType, ruleConfig, ruleScript, ruleApply, counterType, counterId);
			if (transaction != null) cmd.Transaction = transaction;
			cmd.ExecuteNonQuery();
		}
	}
}
