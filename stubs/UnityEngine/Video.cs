// Stand-in for UnityEngine.Video: the player keeps its clip and state and plays nothing.
namespace UnityEngine.Video
{
    public class VideoClip : Object { }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public void Prepare() { isPrepared = clip != null; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
