/// <summary>
/// Value types of WMI properties and SNMP gets (prop_value_type, snmp_value_type) that the graphs
/// can chart.
/// </summary>
public enum DataType
{
	Integer = 1,
	Float = 3,
	Double = 4
}
