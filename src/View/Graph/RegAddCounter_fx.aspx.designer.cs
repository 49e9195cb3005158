public partial class View_Graph_RegAddCounter_fx
{
    protected global::Common_SelectSensorCounterControl SelectSensorCounter;
}
