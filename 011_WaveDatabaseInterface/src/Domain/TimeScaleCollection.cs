/*
 * Time scales by key, with their unit and default key; GetDefault throws until DefaultKey names an
 * added scale.
 */
namespace WaveDatabase.Domain
{
    public class TimeScaleCollection : Table<TimeScale>
    {
        public string TimeScaleUnit { get; set; }
        public string DefaultKey { get; set; }

        public TimeScale GetDefault()
        {
            return Get(DefaultKey);
        }
    }
}
