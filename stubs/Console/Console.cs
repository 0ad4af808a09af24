// Stand-in for the in-game debug console (ConsoleCommandsRepository, ConsoleLog): commands are
// registered by name; a typed line "name arg1 arg2" runs the command and its answer goes to the log.
// Written from the game's callers.
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate string ConsoleCommandCallback(params string[] args);

public class ConsoleCommandsRepository
{
    private static ConsoleCommandsRepository instance;
    public static ConsoleCommandsRepository Instance { get { return instance ?? (instance = new ConsoleCommandsRepository()); } }

    private readonly Dictionary<string, ConsoleCommandCallback> commands = new Dictionary<string, ConsoleCommandCallback>(StringComparer.OrdinalIgnoreCase);

    public void RegisterCommand(string command, ConsoleCommandCallback callback)
    {
        commands[command] = callback;
    }

    public string ExecuteCommand(string command, string[] args)
    {
        ConsoleCommandCallback callback;
        if (!commands.TryGetValue(command, out callback)) return "Command " + command + " not found.";
        try
        {
            return callback(args);
        }
        catch (Exception e)
        {
            return "Command " + command + " failed: " + e.Message;
        }
    }

    public string RunLine(string line)
    {
        string[] words = (line ?? "").Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        ConsoleLog.Instance.Log("> " + line.Trim());
        string[] args = new string[words.Length - 1];
        Array.Copy(words, 1, args, 0, args.Length);
        string answer = ExecuteCommand(words[0], args);
        if (!string.IsNullOrEmpty(answer)) ConsoleLog.Instance.Log(answer);
        return answer;
    }
}

public class ConsoleLog
{
    private static ConsoleLog instance;
    public static ConsoleLog Instance { get { return instance ?? (instance = new ConsoleLog()); } }

    public string log = "";

    public void Log(string message)
    {
        log += message + "\n";
        Debug.Log("[Console] " + message);
    }
}
