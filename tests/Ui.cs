using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

// Drives the program's forms as a user would: runs each test on its own UI thread, answers modal
// dialogs (message boxes, file dialogs, the program's own dialogs) from a queue, and reaches the
// form's private members the way its own handlers do.
static class Ui
{
    static readonly List<Func<Form, bool>> answers = new List<Func<Form, bool>>();
    static readonly HashSet<Form> answering = new HashSet<Form>();
    static Exception failure;
    public static readonly List<string> Seen = new List<string>();

    public static void Run(Action body)
    {
        Exception error = null;
        Seen.Clear();
        failure = null;
        var thread = new Thread(() =>
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) => AnswerModal();
            timer.Start();
            try { body(); }
            catch (Exception ex) { error = ex; }
            finally
            {
                timer.Stop();
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
            }
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        if (!thread.Join(TimeSpan.FromMinutes(3))) throw new TimeoutException("UI test hung");
        error = error ?? failure;
        int unused = answers.Count;
        answers.Clear();
        if (error != null) throw new Exception(error.Message, error);
        if (unused > 0) throw new Exception(unused + " queued answer(s) found no dialog: " + string.Join("; ", Seen));
    }

    // Queues an answer for the next modal form: it returns true when it handled the form.
    public static void Answer(Func<Form, bool> answer) { answers.Add(answer); }

    public static void Click(string buttonText) =>
        Answer(f => { var b = Find<Button>(f, buttonText); if (b == null) return false; b.PerformClick(); return true; });

    // Presses a button once the answer has returned, so that a dialog it opens is answered too.
    public static void Press(Form f, string button) => f.BeginInvoke((Action)(() =>
    {
        var b = Find<Button>(f, button);
        if (b.Parent is TabPage tab) ((TabControl)tab.Parent).SelectedTab = tab;
        b.PerformClick();
    }));

    static void AnswerModal()
    {
        var modal = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
        if (modal == null || answering.Contains(modal)) return;
        if (answers.Count == 0)
        {
            // A message nobody expected fails the test at once instead of hanging it.
            if (modal.GetType().GetField("msgbox_text", Any) == null) return;
            failure = failure ?? new Exception("Unexpected message: " + Text(modal));
            modal.Close();
            return;
        }
        // An answer may open a further modal form, which the next tick answers.
        var answer = answers[0];
        answers.RemoveAt(0);
        answering.Add(modal);
        Seen.Add(modal.Text + ": " + Text(modal));
        try { if (!answer(modal)) answers.Insert(0, answer); }
        catch (Exception ex) { failure = failure ?? ex; modal.Close(); }
        finally { answering.Remove(modal); }
    }

    // What a modal form says: its labels, or the text of a message box (Mono draws that text itself).
    public static string Text(Form form)
    {
        var text = form.GetType().GetField("msgbox_text", Any);
        if (text != null) return (string)text.GetValue(form);
        return string.Join(" | ", All<Label>(form).Select(l => l.Text));
    }

    public static T Find<T>(Control root, string text) where T : Control =>
        All<T>(root).FirstOrDefault(c => c.Text.Replace("&", "") == text);

    public static IEnumerable<T> All<T>(Control root) where T : Control
    {
        foreach (Control c in root.Controls)
        {
            if (c is T t) yield return t;
            foreach (var d in All<T>(c)) yield return d;
        }
    }

    public static void Pump()
    {
        for (int i = 0; i < 20; i++) { Application.DoEvents(); Thread.Sleep(5); }
    }

    // The second instance a handler started (a child of this process, the program's own exe): its
    // arguments after the exe. It is closed at once; a test shows them through Program.Main.
    public static string[] SecondInstance()
    {
        string self = Process.GetCurrentProcess().Id.ToString();
        for (var clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < 20; Thread.Sleep(100))
            foreach (string dir in Directory.GetDirectories("/proc").Where(d => char.IsDigit(Path.GetFileName(d)[0])))
            {
                try
                {
                    string stat = File.ReadAllText(dir + "/stat");
                    string[] argv = File.ReadAllText(dir + "/cmdline").TrimEnd('\0').Split('\0');
                    int exe = Array.FindIndex(argv, a => a.EndsWith("ixsaLia Forms Designer.exe"));
                    if (stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[1] != self || exe < 0) continue;
                    Process.GetProcessById(int.Parse(Path.GetFileName(dir))).Kill();
                    Xunit.Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ixsaLia Forms Designer.exe"), argv[exe]);
                    return argv.Skip(exe + 1).ToArray();
                }
                catch (IOException) { }
            }
        throw new TimeoutException("no second instance started");
    }

    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    public static object Get(object o, string name)
    {
        var t = o as Type ?? o.GetType();
        var target = o is Type ? null : o;
        for (; t != null; t = t.BaseType)
        {
            var f = t.GetField(name, Any);
            if (f != null) return f.GetValue(target);
            var p = t.GetProperty(name, Any);
            if (p != null) return p.GetValue(target);
        }
        throw new MissingMemberException(name);
    }

    public static T Get<T>(object o, string name) => (T)Get(o, name);

    public static void Set(object o, string name, object value)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, Any);
            if (f != null) { f.SetValue(o, value); return; }
            var p = t.GetProperty(name, Any);
            if (p != null) { p.SetValue(o, value); return; }
        }
        throw new MissingMemberException(name);
    }

    public static object Call(object o, string name, params object[] args)
    {
        var t = o as Type ?? o.GetType();
        var m = t.GetMethods(Any).First(x => x.Name == name && x.GetParameters().Length == args.Length);
        try { return m.Invoke(o is Type ? null : o, args); }
        catch (TargetInvocationException ex) { throw ex.InnerException; }
    }

    // A designer-wired handler, called as the control's event calls it.
    public static void Handler(object form, string name) => Call(form, name, form, EventArgs.Empty);
}
