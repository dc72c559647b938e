// Stand-in for the Launchie updater library: the game only keeps an unused reference to it.
namespace Launchie
{
    public class Launchie { }
}
