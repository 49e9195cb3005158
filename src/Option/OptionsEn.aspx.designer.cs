public partial class Option_OptionsEn
{
    protected global::Option_PoEmail PoEmail1;
    protected global::Option_PoArchive PoArchive1;
    protected global::Option_PoSchedule PoSchedule1;
}
