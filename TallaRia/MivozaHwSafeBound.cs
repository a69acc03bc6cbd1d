/*
 * Holds one sensor's warning and critical limits, each as an upper and lower edge.
 */
namespace TallaRia
{
    #region MivozaDALNODOR Safe Bound
    public class MivozaHwSafeBound
    {
        public float WarnUpper;
        public float WarnLower;
        public float CritUpper;
        public float CritLower;
    }
    #endregion
}
