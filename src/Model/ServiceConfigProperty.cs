/*
 * Name and value pair for one configuration property; the parameterless constructor lets both be
 * set later.
 */
namespace MECenterLib.Model
{
    public class ServiceConfigProperty
    {
        public string PropertyName { get; set; }
        public string PropertyValue { get; set; }

        public ServiceConfigProperty()
        {
        }

        public ServiceConfigProperty(string name, string value)
        {
            PropertyName = name;
            PropertyValue = value;
        }
    }
}
