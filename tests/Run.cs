/*
 * Starts Example.dll under dotnet with --data and any extra arguments, writes the commands to its
 * input, and returns standard output followed by standard error.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the built example with a fresh data folder (or the one given) and typed commands; returns what it printed.
public static class Run
{
	public static string Example(string commands, string data = null, params string[] args)
	{
		// A temp folder is made, and later deleted, only when the caller gives none.
		string temp = data == null ? Directory.CreateTempSubdirectory("archery").FullName : null;
		ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
		info.ArgumentList.Add("--data");
		info.ArgumentList.Add(data ?? temp);
		foreach(string a in args) info.ArgumentList.Add(a);
		using Process p = Process.Start(info);
		// Both streams are read in the background before any input is written, so a full output
		// pipe can't stall the child process.
		var err = p.StandardError.ReadToEndAsync();
		var output = p.StandardOutput.ReadToEndAsync();
		p.StandardInput.Write(commands);
		// Closing the input marks the end of the commands.
		p.StandardInput.Close();
		// After 120000 ms, two minutes, the process and its children are killed.
		if(!p.WaitForExit(120000)) p.Kill(true);
		if(temp != null) Directory.Delete(temp, true);
		return output.Result + "\n" + err.Result;
	}
}
