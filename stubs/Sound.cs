// Stand-in for the Small Basic library's Sound: there is no audio device here, so each call does
// nothing and the game goes on.
namespace Microsoft.SmallBasic.Library
{
  public static class Sound
  {
    public static void Play(Primitive filePath)
    {
    }

    public static void Stop(Primitive filePath)
    {
    }

    public static void PlayMusic(Primitive notes)
    {
    }

    public static void PlayChimes()
    {
    }
  }
}
