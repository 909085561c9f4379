/*
 * Key-value configuration that loads and saves to optional locations, returning Error codes.
 */
namespace SynoVel.Configuration
{
    public interface IConfiguration : IEnableError
    {
        Error Load(string source = null);
        Error Save(string destination = null);
        string Query(string key);
        string Set(string key, string value);
    }
}
