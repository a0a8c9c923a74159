/*
 * Holds one shipping channel as a display name and a code; ViewModels fills Name from shipName and
 * Value from shipCode.
 */
namespace JSON.GTA.Logistics.YLD
{
    /// <summary>
    /// 表示面单下的快递渠道类型。
    /// </summary>
    public class MyTypes
    {
        public string Name { get; set; }
        public string Value { get; set; }

        public MyTypes(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
