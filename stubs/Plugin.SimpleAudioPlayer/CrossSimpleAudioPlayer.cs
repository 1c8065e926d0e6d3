// Stand-in for Plugin.SimpleAudioPlayer: there is no speaker; the player keeps what it was told to play.
namespace Plugin.SimpleAudioPlayer
{
    public interface ISimpleAudioPlayer
    {
        double Volume { get; set; }
        bool Load(string fileName);
        void Play();
    }

    public class SimpleAudioPlayer : ISimpleAudioPlayer
    {
        public double Volume { get; set; }
        public string Loaded { get; private set; }

        public bool Load(string fileName)
        {
            Loaded = fileName;
            return true;
        }

        public void Play()
        {
        }
    }

    public static class CrossSimpleAudioPlayer
    {
        public static ISimpleAudioPlayer Current { get; } = new SimpleAudioPlayer();
    }
}
