/// <summary>
/// Run results kept across scene loads in one shared instance.
/// </summary>
public class PersistentData
{
    /// <summary>
    /// Created once with the class and shared by every caller; values change only through the
    /// setters below, since each property's set is private.
    /// </summary>
    public static readonly PersistentData Instance = new PersistentData();

    /// <summary>
    /// Each value starts at false or 0 until its setter is called.
    /// </summary>
    public bool runComplete { get; private set; }
    public int cachesCollected { get; private set; }
    public bool generous { get; private set; }
    public int packagesDelivered { get; private set; }
    public bool normie { get; private set; }

    public void setRunComplete(bool value)
    {
        runComplete = value;
    }

    public void setCachesCollected(int value)
    {
        cachesCollected = value;
    }

    public void setGenerous(bool value)
    {
        generous = value;
    }

    public void setPackagesDelivered(int value)
    {
        packagesDelivered = value;
    }

    public void setNormie(bool value)
    {
        normie = value;
    }
}
