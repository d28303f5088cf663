using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One run of the game in an AppDomain of its own (the game's singletons live as long as their
    /// domain), driven by the start's typed commands, with its profile in a folder of its own.
    /// </summary>
    public sealed class GameSession : IDisposable
    {
        public readonly string DataPath;
        private readonly AppDomain m_Domain;
        private readonly Remote m_Remote;

        public GameSession(string dataPath = null, int seed = 1)
        {
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
            AppDomainSetup setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory };
            m_Domain = AppDomain.CreateDomain("game", null, setup);
            m_Remote = (Remote)m_Domain.CreateInstanceAndUnwrap(typeof(Remote).Assembly.FullName, typeof(Remote).FullName);
            m_Remote.Boot(seed);
        }

        /// <summary>Runs the commands and returns what the game printed meanwhile.</summary>
        public string Do(params string[] commands)
        {
            return m_Remote.Do(commands);
        }

        /// <summary>Runs a non-capturing function inside the game's domain.</summary>
        public string Eval(Func<string> func)
        {
            return m_Remote.Eval(func);
        }

        /// <summary>The last value shown for a path by the start's show command (a toggle's after its sprite), or null.</summary>
        public string Shown(string path)
        {
            string value = null;
            foreach (string line in Do("show").Split('\n'))
            {
                if (line.StartsWith(path + ": "))
                {
                    value = line.Substring(path.Length + 2).TrimEnd('\r');
                }
            }
            return value;
        }

        /// <summary>The saved profile, once the game's background saves are done.</summary>
        public PlayerData Profile()
        {
            m_Remote.Flush();
            using (FileStream file = File.OpenRead(Path.Combine(DataPath, "PlayerData.data")))
            {
                return (PlayerData)new BinaryFormatter().Deserialize(file);
            }
        }

        /// <summary>Writes a profile for the next start to read.</summary>
        public static void SaveProfile(string dataPath, PlayerData data)
        {
            Directory.CreateDirectory(dataPath);
            using (FileStream file = File.Create(Path.Combine(dataPath, "PlayerData.data")))
            {
                new BinaryFormatter().Serialize(file, data);
            }
        }

        /// <summary>Ends this session, which waits for the game's background saves, then starts afresh on them.</summary>
        public GameSession Restart()
        {
            Dispose();
            return new GameSession(DataPath);
        }

        public void Dispose()
        {
            m_Remote.Flush();
            AppDomain.Unload(m_Domain);
        }

        public class Remote : MarshalByRefObject
        {
            private readonly StringWriter m_Output = new StringWriter();
            private Play.Commands m_Commands;

            public void Boot(int seed)
            {
                Console.SetOut(m_Output);
                UnityEngine.Random.InitState(seed);
                m_Commands = new Play.Commands(m_Output);
            }

            public string Do(string[] commands)
            {
                int start = m_Output.GetStringBuilder().Length;
                foreach (string command in commands)
                {
                    m_Commands.Execute(command);
                }
                return m_Output.ToString().Substring(start);
            }

            public string Eval(Func<string> func)
            {
                return func();
            }

            public void Flush()
            {
                m_Commands.Flush();
            }

            public override object InitializeLifetimeService()
            {
                return null;
            }
        }
    }
}
