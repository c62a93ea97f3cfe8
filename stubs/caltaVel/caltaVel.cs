// A plain stand-in for caltaVel.exe, the tool that the setup installs.
/// <summary>
/// Says that the installed tool started.
/// </summary>
class caltaVel
{
    static void Main()
    {
        System.Console.WriteLine("caltaVel started");
    }
}
