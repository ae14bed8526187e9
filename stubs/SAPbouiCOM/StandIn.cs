// Stand-in for the ERP client's window (not drawn here): every change a user would see is printed as one
// line on standard output, and the user's actions are read as lines from standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace SAPbouiCOM
{
    public static class StandIn
    {
        private static readonly object printLock = new object();
        private static readonly Dictionary<string, Action<string[]>> handlers = new Dictionary<string, Action<string[]>>(StringComparer.OrdinalIgnoreCase);
        private static readonly BlockingCollection<int> answers = new BlockingCollection<int>();
        private static readonly CancellationTokenSource inputClosed = new CancellationTokenSource();
        // The lines typed, in order: each post to the UI thread runs the oldest, as the UI thread may take posts out of order.
        private static readonly ConcurrentQueue<string[]> lines = new ConcurrentQueue<string[]>();
        private static SynchronizationContext uiContext;
        private static System.Windows.Forms.Timer dialogTimer;
        private static System.Windows.Forms.Form shownDialog;
        private static bool started;
        private static int pending;

        /// <summary>True once standard input has ended (or was never open).</summary>
        public static bool InputClosed { get { return !started || inputClosed.IsCancellationRequested; } }

        public static void Print(string line)
        {
            lock (printLock)
            {
                Console.Out.WriteLine(line);
                Console.Out.Flush();
            }
        }

        public static void Register(string command, Action<string[]> handler)
        {
            lock (handlers)
            {
                handlers[command] = handler;
            }
        }

        /// <summary>
        /// Starts reading standard input. Commands run on the calling (UI) thread through its
        /// message loop; "answer N" is handed to the message box that waits for it.
        /// </summary>
        public static void Start()
        {
            started = true;
            uiContext = SynchronizationContext.Current;
            if (uiContext == null)
            {
                uiContext = new System.Windows.Forms.WindowsFormsSynchronizationContext();
                SynchronizationContext.SetSynchronizationContext(uiContext);
            }
            Register("answer", delegate(string[] a) { });
            Register("quit", delegate(string[] a) { Quit(); });
            Register("menu", delegate(string[] a) { Application.Current.ActivateMenuItem(a[0]); });
            Register("help", delegate(string[] a) { lock (handlers) { Print("COMMANDS: " + string.Join(" ", handlers.Keys.OrderBy(k => k).ToArray())); } });

            // WinForms dialogs that the add-on opens on the desktop are printed as well and take
            // the same answers; with standard input closed they get their default button.
            dialogTimer = new System.Windows.Forms.Timer();
            dialogTimer.Interval = 200;
            dialogTimer.Tick += delegate { WatchDialogs(); };
            dialogTimer.Start();
            MainWindow.Open();

            Thread reader = new Thread(ReadInput);
            reader.IsBackground = true;
            reader.Name = "StandIn input";
            reader.Start();
        }

        private static void ReadInput()
        {
            string line;
            try
            {
                while ((line = Console.In.ReadLine()) != null)
                {
                    string[] words = Split(line);
                    if (words.Length == 0)
                    {
                        continue;
                    }
                    // The file dialog of the add-on waits on its own thread while the add-on waits for it:
                    // its file name is typed and accepted from here.
                    if (words[0].Equals("file", StringComparison.OrdinalIgnoreCase))
                    {
                        if (!AnswerFileDialog(string.Join(" ", words.Skip(1).ToArray()), 50))
                        {
                            Print("ERROR: file: no file dialog is open");
                        }
                        continue;
                    }
                    if (words[0].Equals("answer", StringComparison.OrdinalIgnoreCase))
                    {
                        int n;
                        if (words.Length > 1 && int.TryParse(words[1], out n))
                        {
                            answers.Add(n);
                        }
                        else
                        {
                            Print("ERROR: answer N");
                        }
                        continue;
                    }
                    Interlocked.Increment(ref pending);
                    lines.Enqueue(words);
                    uiContext.Post(delegate
                    {
                        try
                        {
                            string[] next;
                            if (lines.TryDequeue(out next))
                                Dispatch(next[0], next.Skip(1).ToArray());
                        }
                        finally
                        {
                            Interlocked.Decrement(ref pending);
                        }
                    }, null);
                }
            }
            catch (ThreadAbortException)
            {
                return;
            }
            catch (Exception ex)
            {
                Print("ERROR: input: " + ex.Message);
            }
            inputClosed.Cancel();
            // With standard input closed, a file dialog that opens is cancelled.
            while (true)
            {
                AnswerFileDialog(null, 1);
                Thread.Sleep(300);
            }
        }

        /// <summary>
        /// Types the path into the open file dialog and presses its Open/Save button (null: Cancel); waits up to
        /// tries * 200 ms for a file dialog to open. False when none opened.
        /// </summary>
        private static bool AnswerFileDialog(string path, int tries)
        {
            for (int i = 0; i < tries; i++)
            {
                if (i > 0) Thread.Sleep(200);
                System.Windows.Forms.Form dialog = null;
                System.Windows.Forms.FileDialog fileDialog = null;
                try
                {
                    foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
                    {
                        FieldInfo owner = f.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (owner != null && owner.GetValue(f) is System.Windows.Forms.FileDialog)
                        {
                            dialog = f;
                            fileDialog = (System.Windows.Forms.FileDialog)owner.GetValue(f);
                        }
                    }
                }
                catch (InvalidOperationException)
                {
                    continue;
                }
                if (dialog == null)
                {
                    continue;
                }
                Print(path != null ? "FILE DIALOG: [" + dialog.Text + "] " + path : "FILE DIALOG: [" + dialog.Text + "] cancelled (input closed)");
                // BeginInvoke: a Save onto an existing file asks first, in a dialog of its own (answered below)
                IAsyncResult click = dialog.BeginInvoke((System.Windows.Forms.MethodInvoker)delegate
                {
                    if (path != null)
                    {
                        ((System.Windows.Forms.ComboBox)typeof(System.Windows.Forms.FileDialog).GetField("fileNameComboBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(fileDialog)).Text = path;
                    }
                    ((System.Windows.Forms.Button)typeof(System.Windows.Forms.FileDialog).GetField(path != null ? "openSaveButton" : "cancelButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(fileDialog)).PerformClick();
                });
                if (path != null && fileDialog is System.Windows.Forms.SaveFileDialog && ((System.Windows.Forms.SaveFileDialog)fileDialog).OverwritePrompt && System.IO.File.Exists(path))
                    AnswerOverwrite(dialog);
                dialog.EndInvoke(click);
                return true;
            }
            return false;
        }

        /// <summary>The Save dialog's question whether to replace the existing file: answered as its default button.</summary>
        private static void AnswerOverwrite(System.Windows.Forms.Form fileDialog)
        {
            for (int i = 0; i < 25; i++)
            {
                Thread.Sleep(200);
                System.Windows.Forms.Form question = null;
                try
                {
                    question = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault(f => f.Modal && f != fileDialog && f.GetType().Name == "MessageBoxForm");
                }
                catch (InvalidOperationException)
                {
                    continue;
                }
                if (question == null)
                    continue;
                question.Invoke((System.Windows.Forms.MethodInvoker)delegate
                {
                    List<System.Windows.Forms.Button> buttons = new List<System.Windows.Forms.Button>();
                    CollectButtons(question, buttons);
                    System.Windows.Forms.Button answer = question.AcceptButton as System.Windows.Forms.Button ?? buttons.OrderBy(b => b.Left).First();
                    Print("ANSWER: " + answer.Text.Replace("&", "") + " (the dialog's default)");
                    answer.PerformClick();
                });
                return;
            }
        }

        /// <summary>Runs one command; unknown commands and handler errors are printed.</summary>
        public static void Dispatch(string command, string[] args)
        {
            Action<string[]> handler;
            lock (handlers)
            {
                handlers.TryGetValue(command, out handler);
            }
            if (handler == null)
            {
                Print("ERROR: unknown command " + command + " (help lists the commands)");
                return;
            }
            try
            {
                // the user's next action closes an open context menu first (a pick from it closes it itself)
                if (!command.Equals("menu", StringComparison.OrdinalIgnoreCase))
                    Application.Current.CloseContextMenu();
                handler(args);
            }
            catch (Exception ex)
            {
                if (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
                Print("ERROR: " + command + ": " + ex.GetType().Name + ": " + ex.Message);
            }
        }

        /// <summary>Splits a line into words; a double-quoted word may hold spaces.</summary>
        public static string[] Split(string line)
        {
            List<string> words = new List<string>();
            int i = 0;
            while (i < line.Length)
            {
                while (i < line.Length && char.IsWhiteSpace(line[i])) i++;
                if (i >= line.Length) break;
                if (line[i] == '"')
                {
                    int end = line.IndexOf('"', i + 1);
                    if (end < 0) end = line.Length;
                    words.Add(line.Substring(i + 1, end - i - 1));
                    i = end + 1;
                }
                else
                {
                    int start = i;
                    while (i < line.Length && !char.IsWhiteSpace(line[i])) i++;
                    words.Add(line.Substring(start, i - start));
                }
            }
            return words.ToArray();
        }

        /// <summary>
        /// Waits for the user's "answer N"; returns the default when standard input is closed.
        /// </summary>
        public static int WaitForAnswer(int defaultAnswer)
        {
            try
            {
                if (!InputClosed)
                {
                    return answers.Take(inputClosed.Token);
                }
            }
            catch (OperationCanceledException)
            {
            }
            int n;
            if (answers.TryTake(out n)) return n;
            Print("ANSWER: " + defaultAnswer + " (input closed)");
            return defaultAnswer;
        }

        /// <summary>The client closes: the add-on gets the shutdown event, then the process ends.</summary>
        public static void Quit()
        {
            Print("CLIENT: shutting down");
            Application.Current.RaiseAppEvent(BoAppEventTypes.aet_ShutDown);
            Thread.Sleep(500);
            Environment.Exit(0);
        }

        private static void WatchDialogs()
        {
            System.Windows.Forms.Form dialog = null;
            foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
            {
                if (f.Modal) dialog = f;
            }
            if (dialog == null)
            {
                shownDialog = null;
                if (InputClosed && answers.Count == 0 && pending == 0)
                {
                    dialogTimer.Stop();
                    Quit();
                }
                return;
            }
            List<System.Windows.Forms.Button> buttons = new List<System.Windows.Forms.Button>();
            CollectButtons(dialog, buttons);
            buttons = buttons.OrderBy(b => b.Left).ToList();
            if (shownDialog != dialog)
            {
                shownDialog = dialog;
                FieldInfo textField = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                string text = textField != null ? (string)textField.GetValue(dialog) : "";
                string line = "DIALOG: [" + dialog.Text + "] " + (text ?? "").Replace("\r", "").Replace("\n", " | ");
                for (int i = 0; i < buttons.Count; i++)
                {
                    line += " [" + (i + 1) + ":" + buttons[i].Text.Replace("&", "") + "]";
                }
                Print(line);
            }
            int n;
            bool answered = answers.TryTake(out n);
            if (!answered && InputClosed)
            {
                n = 1;
                answered = true;
                Print("ANSWER: 1 (input closed)");
            }
            if (answered)
            {
                if (n >= 1 && n <= buttons.Count)
                {
                    buttons[n - 1].PerformClick();
                }
                else
                {
                    dialog.Close();
                }
            }
        }

        private static void CollectButtons(System.Windows.Forms.Control parent, List<System.Windows.Forms.Button> buttons)
        {
            foreach (System.Windows.Forms.Control c in parent.Controls)
            {
                if (c is System.Windows.Forms.Button && c.Visible) buttons.Add((System.Windows.Forms.Button)c);
                CollectButtons(c, buttons);
            }
        }
    }
}
