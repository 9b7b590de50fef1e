/*
 * Contract for reading one named setting as a string.
 */
namespace BrivoDor.Common.Contracts
{
    public interface IConfigManager
    {
        string GetSetting(string name);
    }
}
