/*
 * Runs a launcher window that keeps optional mods listed in ModList.rml, lets the user toggle
 * them, syncs local files with a hash list from an update server, and starts a Java process.
 * LoadModList turns the list file into Mod objects and links their dependencies. CreateModList
 * then mirrors them into the checked list box below a blank master row at index 0, so row i + 1
 * always stands for Mods[i]. ApplyModChanges turns each mod's state into a file name and writes
 * the list back. UpdateFiles runs on a worker thread, sends UI changes through Invoke, and ends by
 * restarting the program.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using System.Text;
using System.Diagnostics;

namespace Minecraft_Launcher
{
    public class Form1 : Form
    {
        /// <summary>
        /// Mods in file order; the list box row for Mods[i] is i + 1, so both must be rebuilt
        /// together.
        /// </summary>
        List<Mod> Mods;

        /// <summary>
        /// Set only by LoginButton_Click; OnClosing refuses to close the window while this process
        /// is running.
        /// </summary>
        Process minecraftProcess;
        /// <summary>
        /// Runs UpdateFiles; while it is alive, OnClosing keeps the window open.
        /// </summary>
        Thread updateThread;

        TabControl Tabs;
        TabPage mainTab;
        CheckBox ResetConfigCheckBox;
        Label statusLabel;
        ProgressBar updateProgressBar;
        Button updateButton;
        Button loginButton;
        TabPage modsTab;
        Button openButton;
        Button createButton;
        Button applyButton;
        CheckedListBox ModList;

        /// <summary>
        /// Taken from the first line of ModList.rml; names the server folder that the hash list and
        /// files are downloaded from.
        /// </summary>
        string branch = "server";
        /// <summary>
        /// False while code sets check marks itself, so ModList_ItemCheck ignores those events
        /// instead of starting new Enable/Disable cascades.
        /// </summary>
        bool IsNotRefreshing = false;

        IContainer components = null;

        public Form1()
        {
            InitializeComponent();
            // UpdateFiles renames a file it cannot overwrite to name + ".old"; this removes such a
            // leftover for the running executable. File.Delete does not throw when the file is
            // absent.
            File.Delete(Application.ExecutablePath + ".old");
            CreateModList();
            // Size is the outer form size, borders included; Tabs is anchored on all sides, so it
            // follows the form after this.
            Tabs.Size = Size - new Size(44, 63);
        }

        /// <summary>
        /// Used when the program gets an argument; only an existing path ending in .rmc is opened
        /// as a mod set, and anything else is ignored.
        /// </summary>
        public Form1(string file) : this()
        {
            if (file.EndsWith(".rmc") && File.Exists(file))
                OpenFile(file);
        }
        void LoadModList()
        {
            Mods = new List<Mod>();
            if (File.Exists("ModList.rml"))
            {
                string[] lines = File.ReadAllLines("ModList.rml");

                branch = lines[0];

                for (int i = 1; i < lines.Length - 2; i += 3)
                {
                    // A display name such as "B (A, C)" gives ModName "B"; a name with no " (" is
                    // used whole.
                    int index = lines[i].IndexOf(" (");
                    Mod mod = new Mod
                    {
                        ModName = index > -1 ? lines[i].Remove(index) : lines[i],
                        DisplayName = lines[i],
                        FileName = lines[i + 1],
                        IsEnabled = lines[i + 2] == "True"
                    };
                    if (mod.ValidateFile())
                        Mods.Add(mod);
                }

                Mods.ForEach(mod =>
                {
                    int i = mod.DisplayName.IndexOf('(');
                    if (i > -1)
                    {
                        string dependencies = mod.DisplayName.Substring(i + 1);
                        // Drops the closing ')' and splits on ", ". A dependency that names no mod
                        // in Mods (its file is missing) is skipped.
                        new List<string>(dependencies.Remove(dependencies.Length - 1).Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries)).ForEach(depByName =>
                        {
                            var dependedOnMod = Mods.Find((m) => m.ModName == depByName);
                            if (dependedOnMod == null)
                                return;
                            // Links both ways, so Enable can walk Dependencies and Disable can
                            // walk Dependents.
                            mod.Dependencies.Add(dependedOnMod);
                            dependedOnMod.Dependents.Add(mod);
                        });
                    }
                });
            }
        }
        void CreateModList()
        {
            LoadModList();

            ModList.Items.Clear();

            ModList.Items.Add("");

            // The master row is checked when at least one mod is enabled.
            ModList.SetItemChecked(0, Mods.Find(mod => mod.IsEnabled) != null);

            Mods.ForEach(mod => ModList.Items.Add(mod.DisplayName));

            RefreshList();
        }
        /// <summary>
        /// Copies every mod's IsEnabled into its row, which shows changes that cascaded to other
        /// mods. The flag goes back to true at the end, which also turns on check handling after
        /// the first load.
        /// </summary>
        void RefreshList()
        {
            IsNotRefreshing = false;
            for (int i = 1; i < ModList.Items.Count; i++)
                ModList.SetItemChecked(i, Mods[i - 1].IsEnabled);
            IsNotRefreshing = true;
        }

        void LoginButton_Click(object sender, EventArgs e)
        {
            Hide();
            // The Apply click already saves the mod states before the launch.
            applyButton.PerformClick();
            ApplyModChanges();

            // Starts javaw with this launcher's own executable as the class path and Server as the
            // main class.
            minecraftProcess = Process.Start("javaw", "-cp \"" + Application.ExecutablePath + "\" Server");
            // Blocks the UI thread; the window stays hidden until the Java process exits.
            minecraftProcess.WaitForExit();

            Show();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // A process that was never started counts as exited, and a thread that was never
            // started counts as not alive.
            e.Cancel = !(minecraftProcess?.HasExited ?? true) || (updateThread?.IsAlive ?? false);
        }

        /// <summary>
        /// Makes each file name match IsEnabled: a disabled mod's file gets a trailing underscore,
        /// and an enabled one loses it, so mods/a.jar_ becomes mods/a.jar. The fixed built-in
        /// marker name is never renamed. A failed move is swallowed, and the unchanged name is
        /// written back. The output uses the same three-line format that LoadModList reads.
        /// </summary>
        void ApplyModChanges()
        {
            List<string> Lines = new List<string> { branch };
            Mods.ForEach(mod =>
            {
                Lines.Add(mod.DisplayName);

                try
                {
                    if (mod.IsEnabled && mod.FileName[mod.FileName.Length - 1] == '_')
                    {
                        string oldName = mod.FileName;
                        string newName = oldName.Remove(oldName.Length - 1);
                        File.Move(oldName, newName);
                        mod.FileName = newName;
                    }
                    else if (!mod.IsEnabled && mod.FileName[mod.FileName.Length - 1] != '_' && mod.FileName != "In minecraft.jar")
                    {
                        string oldName = mod.FileName;
                        string newName = oldName + "_";
                        File.Move(oldName, newName);
                        mod.FileName = newName;
                    }
                }
                catch { }
                Lines.Add(mod.FileName);
                Lines.Add(mod.IsEnabled.ToString());

            });

            File.WriteAllLines("ModList.rml", Lines.ToArray());
        }
        void ApplyButton_Click(object sender, EventArgs e) => ApplyModChanges();
        /// <summary>
        /// ItemCheck fires before the check state changes, so the handler reads e.NewValue. Row 0
        /// toggles every mod; any other row maps to Mods[index - 1]. After that, all rows are
        /// synced again, because Enable and Disable cascade to other mods. The state applied after
        /// the handler returns then matches the mod.
        /// </summary>
        void ModList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (IsNotRefreshing)
            {
                int index = e.Index;
                if (index == 0)
                {
                    if (e.NewValue == CheckState.Checked)
                        Mods.ForEach(mod => mod.Enable());
                    else
                        Mods.ForEach(mod => mod.Disable());
                }
                else
                {
                    if (e.NewValue == CheckState.Checked)
                        Mods[index - 1].Enable();
                    else
                        Mods[index - 1].Disable();
                }
                // Stops the check mark set on row 0 below from entering this handler again.
                IsNotRefreshing = false;
                ModList.SetItemChecked(0, Mods.Find(mod => mod.IsEnabled) != null);
                RefreshList();
            }
        }


        void UpdateButton_Click(object sender, EventArgs e)
        {
            updateProgressBar.Visible = statusLabel.Visible = true;
            // Disables both tabs, so nothing can change Mods or start the game while the worker
            // reads them.
            mainTab.Enabled = modsTab.Enabled = false;

            updateThread = new Thread(UpdateFiles);
            updateThread.Start();
        }
        /// <summary>
        /// Compares every local candidate file with the server's hash list. A changed file is
        /// downloaded again, and a file not on the list is deleted. Listed paths with no local copy
        /// are fetched afterwards. Last, the local mod states are merged into the downloaded
        /// ModList.rml.
        /// </summary>
        void UpdateFiles()
        {
            List<string> files = new List<string>();

            if (File.Exists("Minecraft by EllaTix server.exe"))
                files.Add("Minecraft by EllaTix server.exe");
            if (File.Exists("ModList.rml"))
                files.Add("ModList.rml");
            if (Directory.Exists("mods"))
                files.AddRange(Directory.GetFiles("mods"));

            var dirs = GetUpdateDirectories();
            if (ResetConfigCheckBox.Checked)
                dirs.Add("config");
            // Each folder's subfolders are inserted right after it, and the growing list brings
            // them into the loop; [bin] with bin\a and bin\a\b becomes [bin, bin\a, bin\a\b].
            for (int i = 0; i < dirs.Count; i++)
                dirs.InsertRange(i + 1, Directory.GetDirectories(dirs[i]));

            dirs.ForEach(dir => files.AddRange(Directory.GetFiles(dir)));
            // Mod-set .rmc files are left out of the local scan, so they are never checked or
            // deleted.
            files.RemoveAll(file => file.EndsWith(".rmc"));

            // Relative names given to DownloadData and DownloadFile resolve against the update
            // server setting plus the branch folder.
            WebClient client = new WebClient { BaseAddress = Properties.Settings.Default.UpdateServer + branch + "/" };

            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.Expect100Continue = true;

            var lines = Encoding.UTF8.GetString(client.DownloadData("hashes")).Split('\n');

            var hashes = new Dictionary<string, string>();
            // The server list alternates a path line and a hash line. A trailing unpaired line is
            // ignored. Entries under config count only when a config reset is requested, so local
            // settings survive.
            for (int i = 0; i < lines.Length - 1; i += 2)
                if (ResetConfigCheckBox.Checked || !lines[i].StartsWith("config" + Path.DirectorySeparatorChar))
                    hashes.Add(lines[i], lines[i + 1]);

            SHA256 sha256 = SHA256.Create();

            // The bar steps once for each listed path it handles; deleted files do not move it.
            Invoke(new Action(() => updateProgressBar.Maximum = Math.Max(hashes.Count, files.Count)));

            Action stepProgress = new Action(() => updateProgressBar.Increment(1));

            files.ForEach(file =>
            {
                string address = file;
                // A disabled file is checked against its path without the underscore, then
                // downloaded back to the underscored name, so it stays disabled.
                if (address[address.Length - 1] == '_')
                    address = address.Remove(address.Length - 1);

                Invoke(new Action(() => statusLabel.Text = "Проверка " + address));
                if (hashes.ContainsKey(address))
                {
                    FileStream fstream = File.OpenRead(file);
                    // BitConverter gives uppercase hex pairs; once the dashes are removed, the
                    // text is compared exactly with the server's hash.
                    string fileHash = BitConverter.ToString(sha256.ComputeHash(fstream)).Replace("-", string.Empty);
                    fstream.Dispose();
                    if (fileHash != hashes[address])
                    {
                        Invoke(new Action(() => statusLabel.Text = "Скачивание " + address));
                        try
                        {
                            client.DownloadFile(address, file);
                        }
                        catch
                        {
                            // If writing over the file fails, for example because it is the
                            // running executable, the file is moved aside to .old and the download
                            // is tried once more.
                            File.Move(file, file + ".old");
                            client.DownloadFile(address, file);
                        }
                    }
                    // Removing checked entries leaves only the paths that have no local copy for
                    // the next loop.
                    hashes.Remove(address);
                    Invoke(stepProgress);
                }
                else
                {
                    Invoke(new Action(() => statusLabel.Text = "Удаление " + address));
                    File.Delete(file);
                }
            });

            sha256.Dispose();

            foreach (string file in hashes.Keys)
            {
                // Server paths that resolve outside the working folder are skipped but still
                // counted on the progress bar.
                if (!IsInsideGameFolder(file))
                {
                    Invoke(stepProgress);
                    continue;
                }
                Invoke(new Action(() => statusLabel.Text = "Скачивание " + file));
                // Creates the parent folder first, because DownloadFile does not create folders.
                var index = file.LastIndexOf(Path.DirectorySeparatorChar);
                if (index > -1)
                {
                    string dir = file.Remove(index);
                    if (!Directory.Exists(dir))
                        Directory.CreateDirectory(dir);
                }
                client.DownloadFile(file, file);
                Invoke(stepProgress);
            }

            client.Dispose();

            // update Mod List
            lines = File.ReadAllLines("ModList.rml");
            var newLines = new List<string>
                    {
                        branch
                    };

            Mod mod;
            // Keeps each entry of the downloaded list. A mod already known by its display name
            // takes its local file name and state; new mods keep the server's values.
            for (int i = 1; i < lines.Length - 2; i += 3)
            {
                newLines.Add(lines[i]);
                mod = Mods.Find(m => m.DisplayName == lines[i]);
                if (mod == null)
                {
                    newLines.Add(lines[i + 1]);
                    newLines.Add(lines[i + 2]);
                }
                else
                {
                    newLines.Add(mod.FileName);
                    newLines.Add(mod.IsEnabled.ToString());
                }
            }
            // Renames files to match the current states; this also writes ModList.rml from the old
            // Mods, so the merged list must be written after it.
            ApplyModChanges();
            File.WriteAllLines("ModList.rml", newLines);

            Invoke(new Action(() =>
            {
                // A new instance starts, reads the updated files, and this one exits.
                Process.Start(Application.ExecutablePath);
                // This worker is still alive inside Invoke; OnClosing must not refuse this exit.
                updateThread = null;
                Application.Exit();
            }));
        }
        /// <summary>
        /// Resolves the path against the current folder and checks that it lies under it, ignoring
        /// case. The trailing separator on baseDir keeps a sibling such as C:\game2 from matching
        /// C:\game. A path that GetFullPath rejects returns false.
        /// </summary>
        static bool IsInsideGameFolder(string path)
        {
            string baseDir = Path.GetFullPath(Directory.GetCurrentDirectory()).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath;
            try
            {
                fullPath = Path.GetFullPath(path);
            }
            catch (Exception)
            {
                return false;
            }
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }
        List<string> GetUpdateDirectories()
        {
            List<string> dirs = new List<string>();
            // Only the folders from this fixed set that exist locally are scanned, together with
            // their subfolders.
            string[] checkDirs = new string[]{ "bin", "coremods", "Flan", "lib", "resources", "plugins" };
            foreach (var dir in checkDirs)
                if (Directory.Exists(dir))
                    dirs.Add(dir);
            return dirs;
        }

        /// <summary>
        /// Hides Control.Invoke so lambdas wrapped as Action can be passed; the call waits until
        /// the UI thread has run the action.
        /// </summary>
        void Invoke(Action a)
        {
            base.Invoke(a);
        }


        /// <summary>
        /// Writes the names of enabled mods, one per line, to the chosen file. Mods A and C give
        /// "A\nC"; Substring(1) drops the leading newline. When no mod is enabled, no file is
        /// written.
        /// </summary>
        void CreateButton_Click(object sender, EventArgs e)
        {
            SaveFileDialog fileDialog = new SaveFileDialog { Filter = "Файл сборки модов rmc|*.rmc" };
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                string mods = "";
                Mods.ForEach(mod =>
                {
                    if (mod.IsEnabled)
                        mods += "\n" + mod.ModName;
                });
                if (mods.Length > 0)
                    File.WriteAllText(fileDialog.FileName, mods.Substring(1));
            }
        }

        void OpenButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog { Filter = "Файл сборки модов rmc|*.rmc" };
            if (fileDialog.ShowDialog() == DialogResult.OK)
                OpenFile(fileDialog.FileName);
        }

        /// <summary>
        /// Disables every mod, then enables each name that is listed, along with its dependencies;
        /// unknown names are ignored. File names change only later, through ApplyModChanges.
        /// </summary>
        void OpenFile(string file)
        {
            Tabs.SelectedTab = modsTab;
            Mods.ForEach(mod => mod.Disable());
            string[] mods = File.ReadAllLines(file);
            for (int i = 0; i < mods.Length; i++)
            {
                string modName = mods[i];
                Mods.Find(mod => mod.ModName == modName)?.Enable();
            }
            RefreshList();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
            this.modsTab = new TabPage();
            this.openButton = new Button();
            this.createButton = new Button();
            this.applyButton = new Button();
            this.ModList = new CheckedListBox();
            this.mainTab = new TabPage();
            this.ResetConfigCheckBox = new CheckBox();
            this.statusLabel = new Label();
            this.updateProgressBar = new ProgressBar();
            this.updateButton = new Button();
            this.loginButton = new Button();
            this.Tabs = new TabControl();
            this.modsTab.SuspendLayout();
            this.mainTab.SuspendLayout();
            this.Tabs.SuspendLayout();
            this.SuspendLayout();
            // 
            // modsTab
            // 
            this.modsTab.Controls.Add(this.openButton);
            this.modsTab.Controls.Add(this.createButton);
            this.modsTab.Controls.Add(this.applyButton);
            this.modsTab.Controls.Add(this.ModList);
            this.modsTab.Location = new Point(4, 22);
            this.modsTab.Name = "modsTab";
            this.modsTab.Padding = new Padding(3);
            this.modsTab.Size = new Size(393, 413);
            this.modsTab.TabIndex = 1;
            this.modsTab.Text = "Моды";
            this.modsTab.UseVisualStyleBackColor = true;
            // 
            // openButton
            // 
            this.openButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.openButton.Location = new Point(264, 387);
            this.openButton.Name = "openButton";
            this.openButton.Size = new Size(129, 23);
            this.openButton.TabIndex = 3;
            this.openButton.Text = "Открыть файл сборки";
            this.openButton.UseVisualStyleBackColor = true;
            this.openButton.Click += new EventHandler(this.OpenButton_Click);
            // 
            // createButton
            // 
            this.createButton.Anchor = AnchorStyles.Bottom;
            this.createButton.Location = new Point(134, 387);
            this.createButton.Name = "createButton";
            this.createButton.Size = new Size(129, 23);
            this.createButton.TabIndex = 2;
            this.createButton.Text = "Создать файл сборки";
            this.createButton.UseVisualStyleBackColor = true;
            this.createButton.Click += new EventHandler(this.CreateButton_Click);
            // 
            // applyButton
            // 
            this.applyButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.applyButton.ForeColor = SystemColors.ControlText;
            this.applyButton.Location = new Point(3, 387);
            this.applyButton.Name = "applyButton";
            this.applyButton.Size = new Size(129, 23);
            this.applyButton.TabIndex = 1;
            this.applyButton.Text = "Применить";
            this.applyButton.UseVisualStyleBackColor = true;
            this.applyButton.Click += new EventHandler(this.ApplyButton_Click);
            // 
            // ModList
            // 
            this.ModList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ModList.CheckOnClick = true;
            this.ModList.FormattingEnabled = true;
            this.ModList.Location = new Point(7, 7);
            this.ModList.Name = "ModList";
            this.ModList.Size = new Size(385, 349);
            this.ModList.TabIndex = 0;
            this.ModList.ItemCheck += new ItemCheckEventHandler(this.ModList_ItemCheck);
            // 
            // mainTab
            // 
            this.mainTab.Controls.Add(this.ResetConfigCheckBox);
            this.mainTab.Controls.Add(this.statusLabel);
            this.mainTab.Controls.Add(this.updateProgressBar);
            this.mainTab.Controls.Add(this.updateButton);
            this.mainTab.Controls.Add(this.loginButton);
            this.mainTab.Location = new Point(4, 22);
            this.mainTab.Name = "mainTab";
            this.mainTab.Padding = new Padding(3);
            this.mainTab.Size = new Size(393, 413);
            this.mainTab.TabIndex = 0;
            this.mainTab.Text = "Запуск";
            this.mainTab.UseVisualStyleBackColor = true;
            // 
            // ResetConfigCheckBox
            // 
            this.ResetConfigCheckBox.Anchor = AnchorStyles.Bottom;
            this.ResetConfigCheckBox.AutoSize = true;
            this.ResetConfigCheckBox.Location = new Point(278, 390);
            this.ResetConfigCheckBox.Name = "ResetConfigCheckBox";
            this.ResetConfigCheckBox.Size = new Size(107, 17);
            this.ResetConfigCheckBox.TabIndex = 6;
            this.ResetConfigCheckBox.Text = "Сброс настроек";
            this.ResetConfigCheckBox.UseVisualStyleBackColor = true;
            // 
            // statusLabel
            // 
            this.statusLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new Point(5, 339);
            this.statusLabel.Margin = new Padding(2, 0, 2, 0);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new Size(57, 13);
            this.statusLabel.TabIndex = 5;
            this.statusLabel.Text = "Проверка";
            this.statusLabel.Visible = false;
            // 
            // updateProgressBar
            // 
            this.updateProgressBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.updateProgressBar.Location = new Point(5, 354);
            this.updateProgressBar.Margin = new Padding(2);
            this.updateProgressBar.Name = "updateProgressBar";
            this.updateProgressBar.Size = new Size(386, 27);
            this.updateProgressBar.TabIndex = 4;
            this.updateProgressBar.Visible = false;
            // 
            // updateButton
            // 
            this.updateButton.Anchor = AnchorStyles.Bottom;
            this.updateButton.Location = new Point(197, 387);
            this.updateButton.Name = "updateButton";
            this.updateButton.Size = new Size(75, 23);
            this.updateButton.TabIndex = 3;
            this.updateButton.Text = "Обновить";
            this.updateButton.UseVisualStyleBackColor = true;
            this.updateButton.Click += new EventHandler(this.UpdateButton_Click);
            // 
            // loginButton
            // 
            this.loginButton.Anchor = AnchorStyles.Bottom;
            this.loginButton.Location = new Point(116, 387);
            this.loginButton.Name = "loginButton";
            this.loginButton.Size = new Size(75, 23);
            this.loginButton.TabIndex = 1;
            this.loginButton.Text = "Запуск";
            this.loginButton.Click += new EventHandler(this.LoginButton_Click);
            // 
            // Tabs
            // 
            this.Tabs.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Tabs.Controls.Add(this.mainTab);
            this.Tabs.Controls.Add(this.modsTab);
            this.Tabs.Location = new Point(12, 12);
            this.Tabs.Name = "Tabs";
            this.Tabs.SelectedIndex = 0;
            this.Tabs.Size = new Size(401, 439);
            this.Tabs.TabIndex = 2;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(429, 463);
            this.Controls.Add(this.Tabs);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(2);
            this.MinimumSize = new Size(445, 209);
            this.Name = "Form1";
            this.Text = "Minecraft by EllaTix";
            this.modsTab.ResumeLayout(false);
            this.mainTab.ResumeLayout(false);
            this.mainTab.PerformLayout();
            this.Tabs.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Dependencies holds the mods this one needs; Dependents holds the mods that need this
        /// one.
        /// </summary>
        class Mod
        {
            public List<Mod> Dependents = new List<Mod>();
            public List<Mod> Dependencies = new List<Mod>();
            public string ModName;
            public string DisplayName;
            public string FileName;
            public bool IsEnabled;

            /// <summary>
            /// Enables this mod and then, recursively, everything it depends on.
            /// </summary>
            public void Enable()
            {
                IsEnabled = true;
                Dependencies.ForEach(mod => mod.Enable());
            }

            /// <summary>
            /// Disables this mod and then, recursively, every mod that depends on it.
            /// </summary>
            public void Disable()
            {
                IsEnabled = false;
                Dependents.ForEach(mod => mod.Disable());
            }

            /// <summary>
            /// Accepts the built-in marker name, an existing file, or an existing file under the
            /// toggled name with the underscore added or removed. A missing a.jar with a.jar_
            /// present sets FileName to a.jar_ and returns true. FileName keeps the toggled name
            /// even when the check fails.
            /// </summary>
            public bool ValidateFile()
            {
                if (FileName == "In minecraft.jar") return true;
                if (File.Exists(FileName)) return true;
                if (FileName.EndsWith("_"))
                    FileName = FileName.Remove(FileName.Length - 1);
                else
                    FileName += "_";
                return File.Exists(FileName);
            }
        }
    }
}
