namespace GarsaTia
{
    /// <summary>
    /// The eight property slots of a tooltip (RemoteAPI.IToolTip.SetProperty / GetLabel /
    /// GetDescription take the slot number).
    /// </summary>
    public static class ExternalProperty
    {
        public const int Property1 = 1;
        public const int Property2 = 2;
        public const int Property3 = 3;
        public const int Property4 = 4;
        public const int Property5 = 5;
        public const int Property6 = 6;
        public const int Property7 = 7;
        public const int Property8 = 8;
    }
}
