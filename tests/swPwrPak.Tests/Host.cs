using System;
using System.IO;
using PelroVan.Addin.swPwrPak;
using SolidWorks.Stand_in;
using Xunit;

// The add-in's dialogs are real WinForms dialogs: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace swPwrPak.Tests
{
    /// <summary>
    /// The add-in connected to the stand-in application as the host runner connects it, with a
    /// folder of its own for model files and exports.
    /// </summary>
    public sealed class Host : IDisposable
    {
        public readonly Application App = new Application();
        public readonly SwAddin Addin = new SwAddin();
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "pwrpk-" + Guid.NewGuid().ToString("N"));
        readonly StringWriter output = new StringWriter();

        public Host()
        {
            Directory.CreateDirectory(Dir);
            App.Out = output;
            Addin.ConnectToSW(App, 1);
        }

        public string Output
        {
            get { return output.ToString(); }
        }

        /// <summary>Writes a model file into the folder and returns its path.</summary>
        public string Model(string name, params string[] lines)
        {
            string path = Path.Combine(Dir, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>Plays session lines as the runner does; a failing line throws.</summary>
        public void Run(params string[] lines)
        {
            foreach (string line in lines)
                SwHost.Program.Run(App, line);
        }

        public void Dispose()
        {
            Addin.DisconnectFromSW();
            Directory.Delete(Dir, true);
        }
    }
}
