namespace WELDAZO.Terraria.ServiceLocator
{
    /// <summary>
    /// The player's settings, kept for the session.
    /// </summary>
    public class PrefsManager
    {
        public PrefsComponent<float> SoundComponent { get; } = new PrefsComponent<float>(1f);
    }

    public class PrefsComponent<T>
    {
        private T _value;

        public PrefsComponent(T defaultValue)
        {
            _value = defaultValue;
        }

        public T Get() => _value;
    }
}
