/*
 * Base for the game tests. Its constructor resets the engine loop, gives each test a new temporary
 * persistent data folder and sends console output into Output. Dispose resets the engine again and
 * puts back the resource folders, data path and console writer it saved. Start, Run and Show pass
 * straight through to Program.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts the game afresh as the host does: engine reset, a new persistent data folder,
    /// the game's output captured.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly StringWriter Output = new StringWriter();
        readonly TextWriter stdout = Console.Out;
        /// <summary>
        /// Copied when the test object is built, before derived constructors add their folders, so
        /// Dispose can restore the list as it was.
        /// </summary>
        readonly List<string> folders = new List<string>(Resources.Folders);
        readonly string dataPath = Application.dataPath;

        protected GameTest()
        {
            EngineLoop.Reset();
            Application.persistentDataPath = Directory.CreateTempSubdirectory("game-test").FullName;
            Console.SetOut(Output);
        }

        protected List<Component> Start(params string[] components) => Program.Start(components);

        protected void Run(params string[] commands)
        {
            foreach (var command in commands) Program.Command(command);
        }

        protected string Show(string path = null) => Program.Show(path == null ? null : HostScene.Find(path));

        public void Dispose()
        {
            EngineLoop.Reset();
            Resources.Folders.Clear();
            Resources.Folders.AddRange(folders);
            Application.dataPath = dataPath;
            Console.SetOut(stdout);
        }
    }
}
