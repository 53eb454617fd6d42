// Stand-in for Kongregate's web API: the visitor is not signed in, and stats are printed, not sent.
public static class Kongregate
{
	public static string username => "Guest";

	public static void SubmitStat(string name, int value) => System.Console.WriteLine("stat " + name + " = " + value);
}
