using System;
using System.Threading;
using System.Windows.Forms;
using exnAppInterfaces;
using exnLib;
using HostServices;
using ILVSLib;
using ILVSLib.ilAppSettings;
using Licensing;

namespace evveLin
{
    public static class Program
    {
        /// <summary>
        /// The program's start. The first argument is the interface parameter string of a host program
        /// ("key=value;..."); without it the program runs stand-alone.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (s, e) => ilLIB.HandleExceptions(e.Exception, true, true);
            EvveLinRBFrm frm = Start(args.Length > 0 ? args[0] : "");
            if (frm == null) return;
            // The host's close can come while a dialog's loop runs, which takes the quit: once the form is gone, the program ends.
            Application.Idle += (s, e) => { if (frm.IsDisposed) Environment.Exit(0); };
            Application.Run(frm);
        }

        /// <summary>Reads the interface string, the licence and the store, then makes the main form (null when the store fails).</summary>
        public static EvveLinRBFrm Start(string param)
        {
            AppInterfaceBase.Intfc = new AppInterfaceBase(param);
            ilLIB.ResetAppFlags();
            LicenseController.Init();
            GlobalController.Init();
            string rc = exnLib.exnServices.Initialize(AppSettings.Datastore == 1 ? SQLServerDBSpecFrm.GetDBSpec(true)
                : new DatastoreSpec { AppMode = ApplicationMode.Single }, true);
            if (rc != "")
            {
                ilLIB.MsgBox(rc);
                return null;
            }
            return CreateMainForm();
        }

        /// <summary>The main form of the licensed variant: stand-alone, or hosted when there is an interface string.</summary>
        public static EvveLinRBFrm CreateMainForm()
        {
            Guid operationId = Guid.NewGuid();
            EvveLinRBFrm frm = ilLIB.AppFlags.IsStandAlone ? new EvveLinRBFrm(operationId, ProjectUISpec.None)
                : new EvveLinRBChildFrm(operationId, ProjectUISpec.None);
            ilLIB.MainForm = frm;
            MainFrmOperations.Init(operationId, frm, ProjectUISpec.None);
            MainOps.MainFrmOperations.MainFrmSpecialOperations.OnCreate();
            if (!ilLIB.AppFlags.IsStandAlone)
                frm.HandleCreated += (s, e) => ReadHostMessages(frm);
            return frm;
        }

        /// <summary>Hands the host's messages, lines "id&lt;TAB&gt;text" on standard input, to the form on its own thread.</summary>
        static void ReadHostMessages(EvveLinRBFrm frm)
        {
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    string[] msg = line.Split(new[] { '\t' }, 2);
                    int msgId;
                    if (int.TryParse(msg[0], out msgId) && frm.IsHandleCreated)
                        frm.BeginInvoke(new MethodInvoker(() => frm.HandleClientMessage(msgId, msg.Length > 1 ? msg[1] : "")));
                }
            }) { IsBackground = true };
            reader.Start();
        }
    }
}
