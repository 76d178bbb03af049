namespace Rallelix.COIN.Monitor.WMI
{
    /// <summary>
    /// An object that a WMI provider publishes, and refreshes through Update.
    /// </summary>
    public interface IWmiObject
    {
        void Update();
    }
}
