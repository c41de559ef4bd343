/*
 * Exercises the launcher form end to end inside a scratch game folder that every test rebuilds
 * from the same mod list and jar files. The helpers show the form, find controls by name anywhere
 * in its control tree, tick rows of its mod list, press buttons on their tabs and answer file
 * dialogs without a user. Each test drives buttons and ticks, then checks the rows' tick states,
 * the names of the files under mods and the rewritten ModList.rml. The launch and update tests
 * also rely on a fake javaw placed on PATH and a Python update server started on a free local
 * port.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The launcher works on paths relative to the current directory, which is one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Minecraft_Launcher
{
    /// <summary>
    /// Drives the real Form1 in a game folder: Core (listed as "core.jar_", on disk as "core.jar"),
    /// Addon needs Core, Extra needs Addon and is disabled, Builtin lives in minecraft.jar,
    /// Missing has no file, and a partial triple ends the list.
    /// </summary>
    public class LauncherTests : IDisposable
    {
        // One folder for all tests: Mono's file dialog hangs when the folder it last showed is gone.
        readonly string game = Path.Combine(Path.GetTempPath(), "launcher-tests");
        /// <summary>
        /// Captured at construction so Dispose can undo the PATH change made by the launch test.
        /// </summary>
        readonly string path = Environment.GetEnvironmentVariable("PATH");

        public LauncherTests()
        {
            // Wiping and rebuilding the folder gives each test the same starting files, since
            // earlier tests rename, delete and add files in it.
            if (Directory.Exists(game))
                Directory.Delete(game, true);
            Directory.CreateDirectory(Path.Combine(game, "mods"));
            Directory.SetCurrentDirectory(game);
            File.WriteAllLines("ModList.rml", new[] { "server",
                "Core", "mods/core.jar_", "True",
                "Addon (Core)", "mods/addon.jar", "True",
                "Extra (Addon)", "mods/extra.jar_", "False",
                "Builtin", "In minecraft.jar", "True",
                "Missing", "mods/missing.jar", "True",
                "Partial", "mods/partial.jar" });
            // Core's list entry says "core.jar_" but its file is "core.jar", while Extra's file
            // really carries the underscore; Missing gets no file at all.
            foreach (var file in new[] { "mods/core.jar", "mods/addon.jar", "mods/extra.jar_", "mods/partial.jar" })
                File.WriteAllText(file, file);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PATH", path);
        }

        static Form1 Show(Form1 form)
        {
            // DoEvents lets the form's load and layout messages run before the test reads any
            // controls.
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Walks the tree depth first, yielding each control before its children, so nested dialog
        /// fields are reachable.
        /// </summary>
        static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>
        /// Searches nested controls too and takes the first match; a missing name throws instead of
        /// returning null.
        /// </summary>
        static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true)[0];

        static void Click(Form form, string name)
        {
            var button = Find<Button>(form, name);
            // A button's parent is assumed to be its TabPage; selecting it makes the button
            // visible, because PerformClick does nothing on a control that cannot be selected.
            Find<TabControl>(form, "Tabs").SelectedTab = (TabPage)button.Parent;
            Application.DoEvents();
            button.PerformClick();
        }

        static void Tick(Form form, int row, bool value) => Find<CheckedListBox>(form, "ModList").SetItemChecked(row, value);

        static bool[] Ticks(Form form)
        {
            var list = Find<CheckedListBox>(form, "ModList");
            // Row 0 is the unnamed "" entry, so index 1 is Core, 2 Addon, 3 Extra and 4 Builtin.
            return Enumerable.Range(0, list.Items.Count).Select(list.GetItemChecked).ToArray();
        }

        /// <summary>
        /// Ordinal sorting gives a fixed order for comparing against expected arrays.
        /// </summary>
        static string[] ModFiles() => Directory.GetFiles("mods").OrderBy(f => f, StringComparer.Ordinal).ToArray();

        /// <summary>Fills in the next file dialog with the file name and confirms it.</summary>
        static void AnswerFileDialog(string file)
        {
            // The dialog is modal and blocks the test thread, so a WinForms timer, which still
            // ticks inside the modal message loop, fills it in.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // Any open form that is not a Form1 is taken to be the dialog; until one appears,
                // ticks return and retry every 100 ms.
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is Form1));
                if (dialog == null)
                    return;
                // Disposing first stops the timer, so the same dialog is not answered twice.
                timer.Dispose();
                // The second ComboBox found in tree order is used as the file-name field.
                All(dialog).OfType<ComboBox>().ElementAt(1).Text = file;
                All(dialog).OfType<Button>().First(b => b.Text.Contains("Save") || b.Text.Contains("Open")).PerformClick();
            };
            timer.Start();
        }

        static void Write(string folder, string file, string text)
        {
            // Creates any subfolders in the relative file name, such as "mods" or "bin/natives".
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, file)));
            File.WriteAllText(Path.Combine(folder, file), text);
        }

        [Fact]
        public void StartListsEveryModWhoseFileExists()
        {
            using (var form = Show(new Form1()))
            {
                Assert.Equal(new[] { "Запуск", "Моды" }, Find<TabControl>(form, "Tabs").TabPages.Cast<TabPage>().Select(t => t.Text));
                Assert.Equal(new[] { "", "Core", "Addon (Core)", "Extra (Addon)", "Builtin" }, Find<CheckedListBox>(form, "ModList").Items.Cast<string>());
                Assert.Equal(new[] { true, true, true, false, true }, Ticks(form));
            }
            // A mod still starts when a mod it depends on has lost its file.
            File.Delete("mods/core.jar");
            using (var form = Show(new Form1()))
                Assert.Equal(new[] { "", "Addon (Core)", "Extra (Addon)", "Builtin" }, Find<CheckedListBox>(form, "ModList").Items.Cast<string>());
        }

        [Fact]
        public void TickingFollowsDependencies()
        {
            using (var form = Show(new Form1()))
            {
                // Unticking Core (row 1) also unticks Addon and Extra, which depend on it; Builtin
                // and row 0 keep their ticks.
                Tick(form, 1, false);
                Assert.Equal(new[] { true, false, false, false, true }, Ticks(form));
                // Ticking Extra (row 3) ticks Addon and, through Addon, Core.
                Tick(form, 3, true);
                Assert.Equal(new[] { true, true, true, true, true }, Ticks(form));
                // Row 0 acts on every row: off clears all, on sets all.
                Tick(form, 0, false);
                Assert.Equal(new[] { false, false, false, false, false }, Ticks(form));
                Tick(form, 0, true);
                Assert.Equal(new[] { true, true, true, true, true }, Ticks(form));
            }
        }

        [Fact]
        public void ApplyRenamesModFilesAndRewritesTheList()
        {
            using (var form = Show(new Form1()))
            {
                Tick(form, 0, false);
                Click(form, "applyButton");
                // With everything off, enabled files gain a trailing underscore: core.jar becomes
                // core.jar_ and addon.jar becomes addon.jar_. partial.jar is left alone because
                // its entry has no third line.
                Assert.Equal(new[] { "mods/addon.jar_", "mods/core.jar_", "mods/extra.jar_", "mods/partial.jar" }, ModFiles());
                // The rewritten list drops Missing and Partial and keeps Builtin's "In
                // minecraft.jar" text unchanged.
                Assert.Equal(new[] { "server",
                    "Core", "mods/core.jar_", "False",
                    "Addon (Core)", "mods/addon.jar_", "False",
                    "Extra (Addon)", "mods/extra.jar_", "False",
                    "Builtin", "In minecraft.jar", "False" }, File.ReadAllLines("ModList.rml"));
                // Ticking Extra re-enables its whole chain, so all three files lose the
                // underscore.
                Tick(form, 3, true);
                Click(form, "applyButton");
                Assert.Equal(new[] { "mods/addon.jar", "mods/core.jar", "mods/extra.jar", "mods/partial.jar" }, ModFiles());
            }
        }

        [Fact]
        public void CreatePresetSavesTheEnabledModNames()
        {
            using (var form = Show(new Form1()))
            {
                AnswerFileDialog(Path.Combine(game, "set.rmc"));
                Click(form, "createButton");
                // Names are saved without the "(Core)" dependency suffix, joined by "\n", with no
                // trailing newline.
                Assert.Equal("Core\nAddon\nBuiltin", File.ReadAllText("set.rmc"));
            }
        }

        [Fact]
        public void OpenPresetEnablesOnlyTheListedModsWithTheirDependencies()
        {
            string preset = Path.Combine(game, "set.rmc");
            File.WriteAllLines(preset, new[] { "Extra", "Unknown" });
            // Passing a preset path to the constructor opens the mods tab and applies the preset:
            // Extra pulls in Addon and Core, Builtin is unticked, and "Unknown" is ignored.
            using (var form = Show(new Form1(preset)))
            {
                Assert.Equal("modsTab", Find<TabControl>(form, "Tabs").SelectedTab.Name);
                Assert.Equal(new[] { true, true, true, true, false }, Ticks(form));
            }
            File.WriteAllLines(preset, new[] { "Builtin" });
            using (var form = Show(new Form1()))
            {
                AnswerFileDialog(preset);
                Click(form, "openButton");
                // Only Builtin is listed, so Core, Addon and Extra end up unticked.
                Assert.Equal(new[] { true, false, false, false, true }, Ticks(form));
            }
        }

        [Fact]
        public void LaunchAppliesChangesThenRunsJavawAndComesBack()
        {
            // A javaw that records its arguments and the mod files it finds.
            Write(game, "path/javaw", "#!/bin/sh\necho \"$@\" > launched.txt\nls mods >> launched.txt\n");
            Process.Start("chmod", "+x path/javaw").WaitForExit();
            // Prepending the folder with ":" makes this javaw found first on Unix-style PATH
            // lookup.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(game, "path") + ":" + path);
            using (var form = Show(new Form1()))
            {
                // Unticking Addon (row 2) also leaves Extra off, so launching first renames
                // addon.jar to addon.jar_ and keeps core.jar enabled.
                Tick(form, 2, false);
                Click(form, "loginButton");
                // The form must still be visible after javaw exits.
                Assert.True(form.Visible);
                Assert.Equal(new[] { "-cp " + Application.ExecutablePath + " Server", "addon.jar_", "core.jar", "extra.jar_", "partial.jar" },
                    File.ReadAllLines("launched.txt"));
            }
        }

        [Fact]
        public void UpdateSyncsTheGameFolderWithTheServer()
        {
            string server = Path.Combine(game, "srv", "server");
            // On the server, Addon is disabled and Extra enabled, the reverse of the local states,
            // and New is added; Builtin, Missing and Partial are absent.
            Write(server, "ModList.rml", "server\nCore\nmods/core.jar\nTrue\nAddon (Core)\nmods/addon.jar\nFalse\nExtra (Addon)\nmods/extra.jar\nTrue\nNew\nmods/new.jar\nTrue");
            Write(server, "mods/core.jar", "core 2");
            Write(server, "mods/addon.jar", "mods/addon.jar");
            Write(server, "mods/extra.jar", "extra 2");
            Write(server, "mods/new.jar", "new");
            Write(server, "bin/natives/n.dll", "native");
            Write(server, "config/x.cfg", "server config");
            Write(game, "bin/old.dll", "old");
            Write(game, "config/x.cfg", "local config");

            // Binding to port 0 makes the system choose a free port; it is then released for the
            // Python server to take.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The stub script is located four folders above the test binaries.
            string stub = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/update-server"));
            var serverProcess = Process.Start(new ProcessStartInfo("python3", $"\"{stub}\" \"{Path.Combine(game, "srv")}\" {port}")
            { UseShellExecute = false, RedirectStandardError = true });
            try
            {
                // Waits up to 100 × 100 ms = 10 s for the stub to accept connections.
                for (int i = 0; i < 100 && !Connects(port); i++)
                    Thread.Sleep(100);
                Properties.Settings.Default["UpdateServer"] = $"http://127.0.0.1:{port}/";
                var form = Show(new Form1());
                Click(form, "updateButton");
                var clock = Stopwatch.StartNew();
                // Pumping messages lets the update finish; success is signalled by the form
                // disposing itself, with a 60 s limit.
                while (!form.IsDisposed && clock.Elapsed < TimeSpan.FromSeconds(60))
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                Assert.True(form.IsDisposed);
            }
            finally
            {
                // Killing in finally stops the stub even when the wait or the assert fails.
                serverProcess.Kill();
            }
            Assert.Equal("core 2", File.ReadAllText("mods/core.jar"));
            // Extra gets the server's content but keeps its local disabled state, so it is written
            // to extra.jar_.
            Assert.Equal("extra 2", File.ReadAllText("mods/extra.jar_"));
            Assert.Equal("new", File.ReadAllText("mods/new.jar"));
            Assert.Equal(new[] { "mods/addon.jar", "mods/core.jar", "mods/extra.jar_", "mods/new.jar" }, ModFiles());
            // bin is mirrored from the server: old.dll is removed and natives/n.dll added, while
            // config/x.cfg keeps its local content.
            Assert.False(File.Exists("bin/old.dll"));
            Assert.Equal("native", File.ReadAllText("bin/natives/n.dll"));
            Assert.Equal("local config", File.ReadAllText("config/x.cfg"));
            // Existing mods keep their local enabled state, New takes the server's True, and
            // entries the server lacks are dropped.
            Assert.Equal(new[] { "server",
                "Core", "mods/core.jar", "True",
                "Addon (Core)", "mods/addon.jar", "True",
                "Extra (Addon)", "mods/extra.jar_", "False",
                "New", "mods/new.jar", "True" }, File.ReadAllLines("ModList.rml"));
        }

        static bool Connects(int port)
        {
            try
            {
                // A successful connect is closed at once; only a SocketException counts as "not
                // yet listening".
                new TcpClient("127.0.0.1", port).Close();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
