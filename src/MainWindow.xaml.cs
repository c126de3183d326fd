using System;
using System.IO;
using System.Windows;
using System.Timers;
using System.Reflection;
using Microsoft.Win32;
using System.Diagnostics;
using System.ComponentModel;

namespace SignMateAliveChecker
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private Timer timer;

        /// <summary>
        /// The running copy counts itself, so any result above one means another copy already
        /// exists.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            // The window is hidden so the checker runs with no visible UI.
            Hide();

            // Add the program to start with windows

            try
            {
                // Writing under HKCU Run needs no admin rights; the value name is the assembly
                // name, so each start overwrites one entry instead of adding duplicates.
                RegistryKey rk = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                Assembly curAssembly = Assembly.GetExecutingAssembly();
                rk.SetValue(curAssembly.GetName().Name, curAssembly.Location);
                rk.Close();
            }
            catch
            {
                // Cant add to startup
            }

            // Check if there is more than one process

            Process[] p = Process.GetProcessesByName("SignMateAliveChecker");

            // There is more than one process

            if(p.Length > 1)
            {
                // Close the process

                Application.Current.Shutdown();
            }

            else
            {

                // 1 minute timer to check if SignMate EX is running

                timer = new Timer();
                // System.Timers.Timer raises Elapsed on a thread-pool thread, so this handler must
                // not touch the window or other UI objects.
                timer.Elapsed += new ElapsedEventHandler(DoCheckSignMateAlive);
                timer.Interval = 60000;
                timer.Enabled = true;
            }
        }

        private void DoCheckSignMateAlive(object sender, ElapsedEventArgs e)
        {
            Console.WriteLine("DO CHECK SIGNMATE ALIVE");

            // Get SignMate Processes

            Process[] p = Process.GetProcessesByName("signmate");

            // There is no process running

            if (p.Length == 0)
            {
                // Only a Win32Exception from starting the process is caught here; an I/O error
                // while reading the file is not caught by this handler.
                try
                {
                    // If file exist, get the SignMate Path

                    if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\SignMatePath.txt"))
                    {
                        StreamReader f = new StreamReader(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\SignMatePath.txt");
                        // The whole file is used as the path, trimmed of a trailing newline or spaces
                        // around it.
                        string SignMatePath = f.ReadToEnd().Trim();
                        f.Close();


                        // Check if string is not empty

                        if (SignMatePath != "")
                        {
                            // Start the SignMate EX Software


                            Process.Start(SignMatePath);
                        }

                        // Nothing to open
                    }

                    // File not found
                }

                // Cant open the SignMateEX software

                catch (Win32Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }
    }
}
