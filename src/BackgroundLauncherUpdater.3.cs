/*
 * Writes log lines about the launcher update process through the object in the field
 * VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV, and closes that object. Each public Write
 * method builds one line from a key, a fixed label, a value, a size and a hash through a
 * Process*Log helper; most helpers forward unchanged to ProcessLog, while the version line has its
 * own builder. The boolean field WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW chooses between a
 * detailed argument set and a short one with only the UTC time and the key, and three writers skip
 * writing when it is false. Dispose and the seven other closing methods all flush and then
 * dispose, so any one of them ends the log, and writes belong before it.
 */
using System;
using System.IO;

/// <summary>
/// Writes the entries of the Launcher updating process on a log file.
/// </summary>
public partial class BackgroundLauncherUpdater : AbcLauncherUpdater, IDisposable
{
    #region DebugClass
    /// <summary>
    /// Stops the Log on the file
    /// </summary>
    public void Dispose()
    {
        // Flush comes before Dispose so buffered lines are pushed out before release; the ?. makes
        // both calls do nothing when the field is null.
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Flush();
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Dispose();
    }

    /// <summary>
    /// Writes a block on the file.
    /// </summary>
    /// <param name="_title">Block title.</param>
    /// <param name="_description">Optional block description.</param>
    public void WriteBlock(string _title, string _description = "", long _size = 0, string _hash = "")
    {
        // _description fills the value slot, so in detailed mode only Path.GetFileName of it
        // reaches the format arguments. The field is used without ?., so it must be set before any
        // write.
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(ProcessBlockLog(_title, "Entries", _description, _size, _hash));
    }

    /// <summary>
    /// Processes some debug logs.
    /// </summary>
    /// <param name="_key">Name of the attribute.</param>
    /// <param name="_value">Value of the attribute.</param>
    /// <returns></returns>
    private string ProcessLog(string _key, string _firstElementAttribute, string _value, long _size, string _hash)
    {
        string data;
        // Detailed mode builds arguments with the time, label, file name, hash, size and key;
        // short mode passes only the time and the key, so value, size and hash are dropped.
        if (WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW)
        {
            // Path.GetFileName keeps the text after the last directory separator, so
            // "patch/data.pak" gives "data.pak", and an empty value gives an empty string.
            var fileName = Path.GetFileName(_value);
            // Slot 1 starts as the label and is then replaced by the file name below; slots 4 to 6
            // stay null.
            var args = new object[] { DateTime.UtcNow, _firstElementAttribute, null, null, null, null, null, null };
            args[1] = fileName;
            args[2] = _hash;
            args[3] = _size;
            args[7] = _key;
            data = string.Format(" [", args);
        }
        else
        {
            // Two arguments only, whatever size and hash were passed.
            data = string.Format("Attributes", DateTime.UtcNow, _key);
        }

        return data;
    }

    public void Close()
    {
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Flush();
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Dispose();
    }

    /// <summary>
    /// Writes an attribute on the file.
    /// </summary>
    /// <param name="_key">Attribute name.</param>
    /// <param name="_value">Attribute value.</param>
    public void WriteAttribute(string _key, string _value = "", long _size = 0, string _hash = "")
    {
        // Attributes pass string.Empty as the label, so the label slot is empty in every attribute
        // line.
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(ProcessAttributeLog(_key, string.Empty, _value, _size, _hash));
    }

    /// <summary>
    /// Writes an exception on the file.
    /// </summary>
    /// <param name="_ex">Exception object.</param>
    public void WriteException(Exception _ex, string _function, string _description = "", long _size = 0, string _hash = "")
    {
        // The header line is written before the null check, so a call with a null exception still
        // logs the function and description.
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(ProcessExceptionLog(_function, "IsUpdateAvailable", _description, _size, _hash));

        // With no exception object, only the header line is written.
        if (_ex == null)
        {
            return;
        }

        // Message and stack trace follow the header on two separate lines, in that order.
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(_ex.Message);
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(_ex.StackTrace);
    }

    public void WriteRemoteCheck(string _key, string _value = "", long _size = 0, string _hash = "")
    {
        // Returns before touching the field in short mode, so remote-check lines appear only in
        // detailed mode.
        if (!WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW) return;
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(ProcessStatusLog(_key, "CheckForRemoteServiceAvailability", _value, _size, _hash));
    }

    public void WriteUpdateCheck(string _key, string _value = "", long _size = 0, string _hash = "")
    {
        // Unlike WriteRemoteCheck, this writes in both modes.
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(ProcessStatusLog(_key, "IsUpdateAvailable", _value, _size, _hash));
    }

    private string ProcessVersionLog(string _key, string _firstElementAttribute, string _value, long _size, string _hash)
    {
        string data;
        // Six slots: slot 0 ends with the label in place of the time, slot 5 first gets the file
        // name and then the size, and slots 1 and 4 stay null.
        if (WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW)
        {
            var fileName = Path.GetFileName(_value);
            var args = new object[] { DateTime.UtcNow, null, null, null, null, null };
            args[0] = _firstElementAttribute;
            args[5] = fileName;
            args[3] = _hash;
            args[5] = _size;
            args[2] = _key;
            data = string.Format("LastWriting", args);
        }
        else
        {
            // Short mode passes the same two arguments as ProcessLog: time and key.
            data = string.Format("/Users/builder/Projects/GameClient/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs", DateTime.UtcNow, _key);
        }

        return data;
    }

    public void Stop()
    {
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Flush();
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Dispose();
    }

    public void WriteTrace(string _key, string _value = "", long _size = 0, string _hash = "")
    {
        // Writes in both modes through ProcessTraceLog, which forwards to ProcessLog.
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(ProcessTraceLog(_key, "/Users/builder/Projects/GameClient/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs", _value, _size, _hash));
    }

    public void Shutdown()
    {
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Flush();
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Dispose();
    }

    public void WriteError(Exception _ex, string _function, string _description = "", long _size = 0, string _hash = "")
    {
        // Same three-step pattern as WriteException (header, then message and stack trace when an
        // exception is given), but routed through ProcessErrorLog with its own label.
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(ProcessErrorLog(_function, "\\f", _description, _size, _hash));

        if (_ex == null)
        {
            return;
        }

        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(_ex.Message);
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(_ex.StackTrace);
    }

    public void WriteNote(string _key, string _value = "", long _size = 0, string _hash = "")
    {
        // Notes are skipped entirely in short mode.
        if (!WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW) return;
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(ProcessNoteLog(_key, "\"\n", _value, _size, _hash));
    }

    public void WriteProgress(string _key, string _value = "", long _size = 0, string _hash = "")
    {
        // Reuses ProcessExceptionLog for progress lines but writes no exception text, so each call
        // adds exactly one line.
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(ProcessExceptionLog(_key, "{0}/{1}", _value, _size, _hash));
    }

    public void Release()
    {
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Flush();
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Dispose();
    }

    public void WriteSize(string _key, string _value = "", long _size = 0, string _hash = "")
    {
        // One line per call in either mode; in short mode the size passed here is not among the
        // format arguments.
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(ProcessSizeLog(_key, "Size", _value, _size, _hash));
    }

    public void Finish()
    {
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Flush();
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Dispose();
    }

    public void WriteDownload(string _key, string _value = "", long _size = 0, string _hash = "")
    {
        // Shares ProcessTraceLog with WriteTrace and differs in the label and in being skipped in
        // short mode.
        if (!WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW) return;
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(ProcessTraceLog(_key, "Download", _value, _size, _hash));
    }

    /// <summary>
    /// Eight slots; after the overwrites slot 1 holds the label, slot 2 the key and slot 7 the
    /// size, so the time, file name and hash are not among the final arguments.
    /// </summary>
    private string ProcessUrlLog(string _key, string _firstElementAttribute, string _value, long _size, string _hash)
    {
        string data;
        if (WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW)
        {
            var fileName = Path.GetFileName(_value);
            var args = new object[8];
            args[1] = DateTime.UtcNow;
            args[1] = _firstElementAttribute;
            args[2] = fileName;
            args[7] = _hash;
            args[7] = _size;
            args[2] = _key;
            data = string.Format("The URL ", args);
        }
        else
        {
            data = string.Format("OnStartLate", DateTime.UtcNow, _key);
        }

        return data;
    }

    public void WriteVersionException(Exception _ex, string _function, string _description = "", long _size = 0, string _hash = "")
    {
        // Version exceptions go through ProcessVersionLog, whose detailed argument order differs
        // from ProcessLog, then follow the same null check and message and stack-trace lines.
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(ProcessVersionLog(_function, "SoftwareVersion => ", _description, _size, _hash));

        if (_ex == null)
        {
            return;
        }

        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(_ex.Message);
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(_ex.StackTrace);
    }

    public void Terminate()
    {
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Flush();
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Dispose();
    }

    public void CloseLog()
    {
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Flush();
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Dispose();
    }
    #endregion

    /// <summary>
    /// This helper and the seven below forward their arguments unchanged to ProcessLog, so their
    /// lines share one shape and differ only in the label their callers pass.
    /// </summary>
    private string ProcessAttributeLog(string _key, string _firstElementAttribute, string _value, long _size, string _hash)
    {
        return ProcessLog(_key, _firstElementAttribute, _value, _size, _hash);
    }

    private string ProcessBlockLog(string _key, string _firstElementAttribute, string _value, long _size, string _hash)
    {
        return ProcessLog(_key, _firstElementAttribute, _value, _size, _hash);
    }

    private string ProcessErrorLog(string _key, string _firstElementAttribute, string _value, long _size, string _hash)
    {
        return ProcessLog(_key, _firstElementAttribute, _value, _size, _hash);
    }

    private string ProcessExceptionLog(string _key, string _firstElementAttribute, string _value, long _size, string _hash)
    {
        return ProcessLog(_key, _firstElementAttribute, _value, _size, _hash);
    }

    private string ProcessNoteLog(string _key, string _firstElementAttribute, string _value, long _size, string _hash)
    {
        return ProcessLog(_key, _firstElementAttribute, _value, _size, _hash);
    }

    private string ProcessSizeLog(string _key, string _firstElementAttribute, string _value, long _size, string _hash)
    {
        return ProcessLog(_key, _firstElementAttribute, _value, _size, _hash);
    }

    private string ProcessStatusLog(string _key, string _firstElementAttribute, string _value, long _size, string _hash)
    {
        return ProcessLog(_key, _firstElementAttribute, _value, _size, _hash);
    }

    private string ProcessTraceLog(string _key, string _firstElementAttribute, string _value, long _size, string _hash)
    {
        return ProcessLog(_key, _firstElementAttribute, _value, _size, _hash);
    }
}
