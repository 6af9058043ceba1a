/*
 * Appends timestamped lines to Log\CipEI.log while isActive is set. Once more than sizeLimit lines
 * have been written, it renames that file to the next free number and starts a new one.
 * lookForFile switches logging on by reading a date from CIPEILog.txt and passing it to activate.
 * The line count is an estimate seeded from the file size, and IO failures are caught so callers
 * of log are not interrupted.
 */
namespace cyredex
{
    using System;
    using System.IO;

    internal sealed class Log
    {
        private static string K_PATH = "Log";
        private StreamWriter sw;
        private FileStream fs;
        private string fileName;
        internal bool isActive = false;
        private int files = 10;
        internal string lastException = "";
        private string path = K_PATH + @"\";
        private string ext = ".log";
        /// <summary>
        /// Number of lines written to one file before handleNewLog rotates it.
        /// </summary>
        private int sizeLimit = 6000;
        private int lines = 0;

        internal Log()
        {
            try
            {
                
                this.isActive = false;
                this.files = 10;
                this.lastException = "";
                this.path = K_PATH + @"\";
                this.fileName = this.path + "CipEI";
                this.ext = ".log";
                Directory.CreateDirectory(K_PATH);
                this.fs = File.OpenRead(this.fileName + this.ext);
                // Estimates the existing line count at 100 bytes per line, so a 250,000-byte file
                // starts at 2500; a missing file makes OpenRead throw and the count stays 0.
                this.lines = (int)(this.fs.Length / 100L);
                this.fs.Close();
            }
            catch (Exception)
            {
                this.lines = 0;
                this.isActive = false;
            }
        }

        /// <summary>
        /// Looks in the working directory first, then at the root of the current drive; a missing
        /// file or a date that does not parse leaves isActive unchanged.
        /// </summary>
        internal void lookForFile()
        {
            string ac = "CIPEILog.txt";
            try
            {
                string contents;

                if (File.Exists(ac))
                {
                    contents = File.ReadAllText(ac);
                    this.activate(true, DateTime.Parse(contents));
                }
                else if (File.Exists(@"\" + ac))
                {
                    contents = File.ReadAllText(@"\" + ac);
                    this.activate(true, DateTime.Parse(contents));
                }
            }
            catch (Exception)
            {
            }
        }
        internal void activate(bool active, DateTime dateTime)
        {
            // The date must be no more than one day old: a date of yesterday 12:00 keeps logging
            // on until today 12:00.
            isActive = active && dateTime.AddDays(1) >= DateTime.Now;
        }
        private int getLastLogFile(string path)
        {
            int num;
            int lastNumber = 0;
            try
            {
                if (!path.EndsWith(@"\"))
                {
                    path = path + @"\";
                }
                // Skips the folder and the five-character prefix, then drops ".log", so CipEI7.log
                // yields 7. CipEI.log itself and any non-numeric names fail to parse and are
                // skipped, giving 0 when nothing matches.
                int posExt = path.Length + "CIPEI".Length;
                foreach (string s in Directory.GetFiles(path, "CIPEI*.log", SearchOption.TopDirectoryOnly))
                {
                    try
                    {
                        string file = s.Substring(posExt);
                        file = file.Substring(0, file.Length - 4);
                        num = int.Parse(file);
                        if (num > lastNumber)
                        {
                            lastNumber = num;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
            return lastNumber;
        }

        private void handleNewLog(string lastLine)
        {

            try
            {
                int num = this.getLastLogFile(this.path) + 1;
                // The full file is renamed to the next number. A fresh file then starts with a
                // version header followed by the line that triggered the rotation.
                File.Move(this.fileName + this.ext, this.fileName + num + this.ext);
                File.AppendAllText(fileName + ext, ".Net. "+EasyIntegrator.GetVersion(true) + "\r\n");
                File.AppendAllText(fileName + ext, lastLine);
            }
            catch (Exception)
            {
            }
        }

        public void log(string st)
        {
            try
            {
                // lastException holds the last message even while logging is off.
                this.lastException = st;
                if (this.isActive)
                {
                    string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff  ") + st + "\r\n";
                    File.AppendAllText(fileName + ext, line);
                    this.lines++;
                    if (this.lines > this.sizeLimit)
                    {
                        this.handleNewLog(line);
                        this.lines = 0;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
