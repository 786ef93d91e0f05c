namespace WiFiExplorer.Models
{
    /// <summary>
    /// An information element field chosen as a column: its identifier ("dot11.tim.dtim_period")
    /// and the name its column shows.
    /// </summary>
    public class Dot11Field
    {
        public string Field { get; }
        public string Name { get; }

        public Dot11Field(string field, string name)
        {
            Field = field;
            Name = name;
        }
    }
}
