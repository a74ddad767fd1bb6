using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Drives real forms in tests: runs code on an STA thread, pumps messages, answers modal dialogs.
    /// </summary>
    static class Gui
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly System.Collections.Concurrent.BlockingCollection<Action> work = new System.Collections.Concurrent.BlockingCollection<Action>();

        static Gui()
        {
            var thread = new Thread(() =>
            {
                // as Application.Run does, so that background workers report back on this thread
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                foreach (Action next in work.GetConsumingEnumerable()) next();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>Runs the action on the one UI thread that all form tests share, as a program has.</summary>
        public static void Run(Action action)
        {
            Exception error = null;
            var done = new ManualResetEventSlim();
            work.Add(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
            done.Wait();
            if (error != null)
                throw new Exception("UI thread: " + error.Message, error);
        }

        public static void Pump(int milliseconds = 200)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(10); }
        }

        /// <summary>Pumps until the condition holds, at most the given time.</summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition() && DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(10); }
            return condition();
        }

        /// <summary>
        /// When the next modal dialog opens, hands it to answer (once); returns a holder of the dialog's text.
        /// </summary>
        public static DialogSeen OnNextDialog(Action<Form> answer, Func<Form, bool> which = null)
        {
            var seen = new DialogSeen();
            var known = Application.OpenForms.Cast<Form>().ToList();
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && !known.Contains(f) && (which == null || which(f)));
                if (dialog == null) return;
                timer.Stop();
                seen.Title = dialog.Text;
                seen.Message = (Field(dialog, "msgbox_text") as string) ?? dialog.Text;
                answer(dialog);
            };
            timer.Start();
            return seen;
        }

        /// <summary>When the next message box opens, presses the given button; returns its text.</summary>
        public static DialogSeen OnNextMessageBox(string button)
        {
            return OnNextDialog(box => Click(box, button), f => f.GetType().Name == "MessageBoxForm");
        }

        public class DialogSeen { public string Title; public string Message; }

        public static void Click(Form form, string buttonText)
        {
            Button button = form.Controls.OfType<Button>().First(b => b.Text == buttonText);
            button.PerformClick();
        }

        /// <summary>Fills the file name of Mono's file dialog and presses its Save or Open button.</summary>
        public static void ChooseFile(Form dialog, string path)
        {
            ComboBox name = dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown);
            name.Text = path;
            dialog.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
        }

        public static object Field(object target, string name)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, All);
                if (f != null) return f.GetValue(target);
            }
            return null;
        }

        public static T Field<T>(object target, string name) { return (T)Field(target, name); }

        public static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, All).SetValue(target, value);
        }

        public static object Call(object target, string name, params object[] args)
        {
            MethodInfo method = target.GetType().GetMethods(All).First(m => m.Name == name && m.GetParameters().Length == args.Length);
            try { return method.Invoke(target, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>
        /// The GUI's main window behind its licence line: frmBase's constructor on an uninitialized
        /// frmApplication, then the rest of frmApplication's constructor.
        /// </summary>
        public static Studio.Projects.ALBEVO.Cacadu.GUI.frmApplication MainWindow(Studio.Projects.ALBEVO.Cacadu.GUI.frmSplashSceen splash)
        {
            var form = (Studio.Projects.ALBEVO.Cacadu.GUI.frmApplication)FormatterServices.GetUninitializedObject(typeof(Studio.Projects.ALBEVO.Cacadu.GUI.frmApplication));
            typeof(Studio.Projects.ALBEVO.Cacadu.Common.GUI.frmBase).GetConstructor(Type.EmptyTypes).Invoke(form, null);
            Call(form, "InitializeComponent");
            SetField(form, "__splashForm", splash);
            Call(form, "__SetDecodeResult", null, false, true);
            var assemblyInfo = Studio.Projects.ALBEVO.Cacadu.Common.Environment.GetAssemblyInfo();
            form.Text = assemblyInfo.Product;
            Field<NotifyIcon>(form, "niContextMenuNotifyIcon").Text = assemblyInfo.Product;
            return form;
        }
    }
}
