using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

// Runs the Player as its users do: a fresh process with its own persistent data folder, commands on
// standard input, and what it prints as the result.
static class PlayerRun
{
	public static string Run(string commands, params string[] settings)
	{
		string data = settings.Any(s => s.StartsWith("Application.persistentDataPath=")) ? null : Directory.CreateTempSubdirectory().FullName;
		ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
		start.ArgumentList.Add(Path.Combine(System.AppContext.BaseDirectory, "Player.dll"));
		if (data != null)
		{
			start.ArgumentList.Add("Application.persistentDataPath=" + data);
		}
		settings.ToList().ForEach(start.ArgumentList.Add);
		using Process player = Process.Start(start);
		player.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
		player.StandardInput.Close();
		string output = player.StandardOutput.ReadToEnd();
		player.WaitForExit();
		Assert.Equal(0, player.ExitCode);
		return output;
	}

	// What is printed before the first place that holds the given text; a missing text fails the test.
	public static string Before(this string output, string text)
	{
		Assert.Contains(text, output);
		return output.Substring(0, output.IndexOf(text));
	}

	// The lines printed after the first line that holds the given text; a missing text fails the test.
	public static string After(this string output, string text)
	{
		Assert.Contains(text, output);
		return output.Substring(output.IndexOf(text) + text.Length);
	}
}
