/// <summary>
/// Value types of WMI properties and SNMP gets (prop_value_type, snmp_value_type) that the graphs
/// can chart; the counter-graph control tests the same values as the literals 1, 3 and 4.
/// </summary>
public enum DataType
{
	Integer = 1,
	Float = 3,
	Double = 4
}
