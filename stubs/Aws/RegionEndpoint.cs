// Stand-in for the AWS SDK for Unity: region lookup (no endpoint is contacted).
namespace Amazon
{
    public class RegionEndpoint
    {
        public string SystemName { get; }

        RegionEndpoint(string systemName)
        {
            SystemName = systemName;
        }

        public static RegionEndpoint GetBySystemName(string systemName)
        {
            return new RegionEndpoint(systemName);
        }
    }
}
