using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Reflection;

namespace TORVINIA.WELTENO.DataStore
{
	/// <summary>
	/// Marks a Sosp method whose arguments SqlCommandGenerator turns into a command of this type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class SqlCommandMethodAttribute : Attribute
	{
		private CommandType commandType;

		public SqlCommandMethodAttribute(CommandType commandType)
		{
			this.commandType = commandType;
		}

		public CommandType CommandType
		{
			get { return commandType; }
		}
	}

	/// <summary>
	/// Marks a method argument (the connection, the transaction) that is not a command parameter.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	public class NonCommandParameterAttribute : Attribute
	{
	}

	/// <summary>
	/// Gives the size of a string command parameter.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	public class SqlParameterAttribute : Attribute
	{
		private int size;

		public SqlParameterAttribute(int size)
		{
			this.size = size;
		}

		public int Size
		{
			get { return size; }
		}
	}

	/// <summary>
	/// Builds the command for a method marked SqlCommandMethod: the command text is the method's
	/// name, and each argument not marked NonCommandParameter becomes the parameter "@" + its name
	/// with the first letter upper-cased, in declaration order.
	/// </summary>
	public class SqlCommandGenerator
	{
		public static SqlCommand GenerateCommand(SqlConnection connection, MethodInfo method, params object[] values)
		{
			if (method == null)
				method = FindCallingMethod();

			SqlCommandMethodAttribute commandAttr = (SqlCommandMethodAttribute)
				Attribute.GetCustomAttribute(method, typeof(SqlCommandMethodAttribute));

			SqlCommand cmd = new SqlCommand(method.Name, connection);
			cmd.CommandType = commandAttr.CommandType;

			int valueIndex = 0;
			foreach (ParameterInfo paramInfo in method.GetParameters())
			{
				if (Attribute.IsDefined(paramInfo, typeof(NonCommandParameterAttribute)))
					continue;

				SqlParameter param = new SqlParameter();
				param.ParameterName = "@" + char.ToUpper(paramInfo.Name[0]) + paramInfo.Name.Substring(1);
				if (paramInfo.IsOut || paramInfo.ParameterType.IsByRef)
					param.Direction = paramInfo.IsIn ? ParameterDirection.InputOutput : ParameterDirection.Output;

				SqlParameterAttribute sizeAttr = (SqlParameterAttribute)
					Attribute.GetCustomAttribute(paramInfo, typeof(SqlParameterAttribute));
				if (sizeAttr != null)
					param.Size = sizeAttr.Size;

				object value = values[valueIndex++];
				INullable sqlValue = value as INullable;
				if (value == null || (sqlValue != null && sqlValue.IsNull))
					value = DBNull.Value;
				else if (value is SqlString)
					value = ((SqlString)value).Value;
				else if (value is SqlInt32)
					value = ((SqlInt32)value).Value;
				else if (value is SqlDouble)
					value = ((SqlDouble)value).Value;
				param.Value = value;

				cmd.Parameters.Add(param);
			}
			return cmd;
		}

		/// <summary>
		/// The nearest method up the stack that carries SqlCommandMethod.
		/// </summary>
		private static MethodInfo FindCallingMethod()
		{
			StackTrace trace = new StackTrace(2, false);
			for (int i = 0; i < trace.FrameCount; i++)
			{
				MethodInfo method = trace.GetFrame(i).GetMethod() as MethodInfo;
				if (method != null && Attribute.IsDefined(method, typeof(SqlCommandMethodAttribute)))
					return method;
			}
			throw new InvalidOperationException("GenerateCommand was not called from a SqlCommandMethod.");
		}
	}
}
