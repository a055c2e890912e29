public interface LightningTarget
{
    bool WasActivated { get; set; }

    void Strike();
}
