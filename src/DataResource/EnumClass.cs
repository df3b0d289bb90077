namespace DataResource
{
    public class EnumClass
    {
        /// <summary>
        /// Events counted by Logic.StatisticsSystem; no event is named yet.
        /// </summary>
        public enum StatisticsEventID
        {
        }
    }
}
