namespace InspManagerDLL
{
    /// <summary>
    /// What changed in an inspection, as carried by InspectionEventArgs._eventType. The outputs
    /// panel refreshes only its PreRunMode flag for ProdInsp (11) and ignores ProdMsg (6), the fast
    /// result that comes with every production cycle.
    /// </summary>
    public static class InspectionChanged
    {
        public const int Loading = 0;
        public const int InspName = 1;
        public const int Version = 2;
        public const int ModelType = 3;
        public const int InspCmos = 4;
        public const int InspTrigger = 5;
        public const int ProdMsg = 6;
        public const int InspIlluminators = 7;
        public const int Output = 8;
        public const int ToolsPoolList = 9;
        public const int ResultsMsg = 10;
        public const int ProdInsp = 11;
        public const int TeachMode = 12;
        public const int InspImageSaving = 13;
        public const int ResultsMode = 14;
        public const int HWRev = 15;
    }
}
