/*
 * Holds one Windows service's name, description and status text. The controllers write Status, and
 * the service handlers return lists of these as results.
 */
namespace MECenterLib.Model
{
    public class MeshExpertService
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }

        public MeshExpertService(string name, string description, string status)
        {
            Name = name;
            Description = description;
            Status = status;
        }
    }
}
