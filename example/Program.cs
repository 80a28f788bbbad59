// The start: there is no engine here, so this does the engine's part and no more. It registers the
// scene builder, turns on the text renderer, loads scene 0 and runs frames in real time, turning
// terminal keys into key presses, until the game quits.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    static readonly ConcurrentQueue<KeyCode> keys = new ConcurrentQueue<KeyCode>();

    public static void Main()
    {
        Host.RegisterScene(0, SceneBuilder.Build);
        Host.TextRendererOn = true;
        SceneManager.LoadScene(0, LoadSceneMode.Single);

        Thread reader = new Thread(ReadKeys);
        reader.IsBackground = true;
        reader.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        while (!Host.QuitRequested)
        {
            KeyCode key;
            if (keys.TryDequeue(out key))
            {
                Host.PressKey(key);
            }
            double now = clock.Elapsed.TotalSeconds;
            Host.Frame((float)(now - last));
            last = now;
            Thread.Sleep(15);
        }
    }

    static void ReadKeys()
    {
        while (true)
        {
            int c = Console.IsInputRedirected ? Console.In.Read() : 0;
            if (c < 0)
            {
                keys.Enqueue(KeyCode.Escape);
                return;
            }
            KeyCode? key = Console.IsInputRedirected ? FromChar(c) : FromConsoleKey(Console.ReadKey(true).Key);
            if (key.HasValue)
            {
                keys.Enqueue(key.Value);
            }
        }
    }

    static KeyCode? FromConsoleKey(ConsoleKey key)
    {
        switch (key)
        {
            case ConsoleKey.Y: return KeyCode.Y;
            case ConsoleKey.N: return KeyCode.N;
            case ConsoleKey.W: return KeyCode.W;
            case ConsoleKey.S: return KeyCode.S;
            case ConsoleKey.Spacebar: return KeyCode.Space;
            case ConsoleKey.Enter: return KeyCode.Return;
            case ConsoleKey.Backspace: return KeyCode.Backspace;
            case ConsoleKey.Escape: return KeyCode.Escape;
            case ConsoleKey.UpArrow: return KeyCode.UpArrow;
            case ConsoleKey.DownArrow: return KeyCode.DownArrow;
            case ConsoleKey.LeftArrow: return KeyCode.LeftArrow;
            case ConsoleKey.RightArrow: return KeyCode.RightArrow;
            default: return null;
        }
    }

    // Piped input: one character a key; the end of the stream quits.
    static KeyCode? FromChar(int c)
    {
        switch (char.ToLowerInvariant((char)c))
        {
            case 'y': return KeyCode.Y;
            case 'n': return KeyCode.N;
            case 'w': return KeyCode.W;
            case 's': return KeyCode.S;
            case ' ': return KeyCode.Space;
            case '\n': return KeyCode.Return;
            case '\b': return KeyCode.Backspace;
            case '\u001b': return KeyCode.Escape;
            default: return null;
        }
    }
}
