/*
 * Downloads patch files in a bounded retry loop that checks each download against the definition's
 * hash. It also applies single patch entries by switching on their operation and totals sizes
 * across the loaded definitions. DownloadPatch reads a path, a local file name and a retry count
 * from state shared on the same object. It passes OnDownloadProgress to the download call, so byte
 * counts reach the same reporting method the entry switches use. Both entry methods log a message
 * built from the entry's relative path, call a worker for the operation, then report again with
 * the entry size. InitializeTotalSize stores the plain sum of TotalSize values, while the public
 * size method adds each entry's Size on top.
 */
using Launcher.Core;
using System;
using System.Linq;

public partial class VVWWWVWVWWVWVVWVWVWVWVVVWWVVVVVWWVWVWWWWWVWWVWW : WVWWWWVVVVVVWVVWWVVWVWVWVVVVWVWVWVWWWVVVVWWVWVW
{
    /// <summary>
    /// Repeats the download until the computed hash of the local file equals definition.Hash or the
    /// retry count runs out, and throws if no attempt matched.
    /// </summary>
    void DownloadPatch(PatchDefinition definition)
    {
        // Runs once before the loop, with a value built from the same call that supplies the
        // download's second argument.
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WWVWWVWWVVWVWWVVWVVVWWWVVWVVVWVVWVVWVVWVWVVWVVW.WVVWWWVWVVVVVWWVWVVVWVVWVWVVWWWVWWVVVWWWWWVVVWV(
            WWWVWVWVVWVVVWWWWVVVWWWWWWWWWVWWWWWWVWVVVWVWVVW.WVVVWWWVVVWVVVVVWVVVWVWWVWVVVVWWWWVVWVWVWVWVWWW(
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.VWWWVWWWVVWWWWVVVVVWVVWWWWVWVVWVVWWVWVVWVVVWVVV.VWWVVVWWWVWVVVWVVWVWVVWVVWVVVVVVWVVVWWWWVVVVWVV()));
           
        string patchFile = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.VWWWVWWWVVWWWWVVVVVWVVWWWWVWVVWVVWWVWVVWVVVWVVV.VVWWWWVVVWVVWVWWWWVVWVVVWVWVWVWWVVWWWVWWWWWWVVV(definition.From, definition.To);

        // The do-while runs its body before testing, so a count of 0 or below still gives one
        // attempt, and a count of 3 gives attempts while the count reads 3, 2 and 1.
        int retries = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.VWWWVWWWVVWWWWVVVVVWVVWWWWVWVVWVVWWVWVVWVVVWVVV.WWWVVVVVWWWVVVWVWVWWVVVVWVVVWWWWVVVVVWVWVWWVWVW;

        // Starts as true so that running out of attempts without a hash match ends in the throw
        // after the loop.
        bool failed = true;
        
        do
        {
            // The empty catch swallows any exception from the download or the hash step, so an
            // attempt that throws counts the same as a hash mismatch and falls through to the
            // steps after the try.
            try
            {
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WWWVWWWWWWWVVWVWWVWWWWVWVVVVWWWVWVVVVWVVWVVWWVW.VWVVWWWVWVVWWVVVVWWVVVVWWVWWVVWWWWVWVWVWVVVVVWV(
                    WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.VWWWVWWWVVWWWWVVVVVWVVWWWWVWVVWVVWWVWVVWVVVWVVV.WWWWVVWVWWWWWVVWVWVVVVVWWVVWVVWVVVWVVWVVVVVVVVV(definition.From, definition.To),
                    WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.VWWWVWWWVVWWWWVVVVVWVVWWWWVWVVWVVWWVWVVWVVVWVVV.VWWVVVWWWVWVVVWVVWVWVVWVVWVVVVVVWVVVWWWWVVVVWVV(),
                    OnDownloadProgress);

                // A match sets failed to false and breaks out before the cleanup call and the log
                // call below, so a successful attempt skips both.
                if (VWWVVWVWWWWVVVWWWWWVWVVVWVVVWVVWVWVVWVWVVWVVWVV.VWWVVVVWVVVWVVWWVWVWWVVWWWWWVWWWWVVVVWVWVWWWVVV(
                        patchFile, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WWVWWVWWVVWVWWVVWVVVWWWVVWVVVWVVWVVWVVWVWVVWVVW) == definition.Hash)
                {
                    failed = false;
                    break;
                }
            }
            catch 
            { 
            }

            // Reached after every failed attempt, whether it threw or produced the wrong hash, and
            // it is given a value derived from patchFile.
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WWVWWVWWVVWVWWVVWVVVWWWVVWVVVWVVWVVWVVWVWVVWVVW.WVWVVWWWWWWWVWWVVWWWVVWVVVWVVWVWVVVWWWWWVWWVVWW(
                WWWVWVWVVWVVVWWWWVVVWWWWWWWWWVWWWWWWVWVVVWVWVVW.VWVVWVWVVWVWWWVVWVWVVVVWVVVWWVVWVWWVVWVVVVWVVWW(patchFile));

            // With a starting count of 2, the first failure leaves 1 and loops, and the second
            // leaves 0, so the loop ends with failed still true.
            retries--;

            // Called once per failed attempt, before the loop test. It gets a string built from
            // the definition's From and To values, a fixed label, the number -45 and a message
            // that asks the user to retry or reinstall to a shorter path.
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WVVVWVVWWWVVVVWWVVWWWVVVWWWWWWWWVVVWWVVVWWVVWVV.WVWVVWWWWWWWVVVVVVVVVVVWWVVVVVWVWWVWVWWVVWWVVWV(
                $"{definition.From}HashSHA1{definition.To}virtual", 

                                            " - Type: ", -45L,

                                            "An error occurred while downloading the required application files. This can happen if the installation path is too long.\n\n" +
                                            "Please try again or reinstall the application to a shorter path.");

        } while (retries > 0);


        // failed is false here only if the break ran, so reaching this with true means every
        // attempt failed or threw.
        if (failed)
        {
            throw new VVVVVVWVVWWVVWWWWVVVVVWWWVVWWVVVWWVVVWWVVVWWWWV();
        }
    }

    /// <summary>
    /// Passed to the download call as a callback, and it forwards each reported byte count
    /// unchanged.
    /// </summary>
    void OnDownloadProgress(long bytes)
    {
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.VVVVWWWVWWVWVVWWWVWWVVVWWWWVVVWWVVVWWWVWVVVVVWW(bytes);
    }

    /// <summary>
    /// Switches on entry.Operation, and an operation with no matching case runs no branch, logs
    /// nothing and reports no size.
    /// </summary>
    void ApplyEntry3(PatchDefinition definition, PatchDefinitionEntry entry)
    {
        switch (entry.Operation)
        {
            case PatchOperation.Added:
                // Each branch logs before its worker call and reports entry.Size after it, so if
                // the worker throws, no size is reported for that entry.
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WWWVVWVVVVVWWWWVVWWVWWVWVWVWWWWWVWWVVVVWWVWVWWW(
                    string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.VVVWWVVVWVWVWVVWVVVVWWWWVVWWVWWWWWWWVWWVWVVWWVV.WVWWVVVWWWVWWWVWWWVWWVVWVVWWVVWVWVWWVVVVWWWVWWV, entry.RelativePath));
                
                WVWVVWWVWVVWWVVWVWVVVWVWWWWWVWVWVWVWVVWVWVVVWWV(definition, entry);
                
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.VVVVWWWVWWVWVVWWWVWWVVVWWWWVVVWWVVVWWWVWVVVVVWW(
                    string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WVVWWWWWWVWVVWWVWVVVWVVWWWWWWWWWVWWVWWWWVVWVWVW().VVWWWWWWWWVVWVWVVWWWVVWWVVWWVWWWWWWVVVWVVVVVVVW, entry.RelativePath), 
                    entry.Size);
                
                break;

            case PatchOperation.Deleted:
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WWWVVWVVVVVWWWWVVWWVWWVWVWVWWWWWVWWVVVVWWVWVWWW(
                    string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WVVWWWWWWVWVVWWVWVVVWVVWWWWWWWWWVWWVWWWWVVWVWVW().VVWWWWWWWWVWWVWWWVWVVWWWWWWVWVVWWVVVVVVWWVWVWWW, entry.RelativePath));
                
                WWVVWVVWWWVVWVWWWVVVVWWVWWVWWWVVWWWVWVWVVVWVVWV(definition, entry);
                
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.VVVVWWWVWWVWVVWWWVWWVVVWWWWVVVWWVVVWWWVWVVVVVWW(
                    string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.VVVWWVVVWVWVWVVWVVVVWWWWVVWWVWWWWWWWVWWVWVVWWVV.VVWWWWWVVWWVVVWVWWVVVWWVWVVVWVVWWWVVWWWVWWWWVVW, entry.RelativePath), 
                    entry.Size);
                
                break;

            case PatchOperation.Updated:
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WWWVVWVVVVVWWWWVVWWVWWVWVWVWWWWWVWWVVVVWWVWVWWW(
                    string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.VVVWWVVVWVWVWVVWVVVVWWWWVVWWVWWWWWWWVWWVWVVWWVV.VVWWWVWVWVVWVWWVWWVVVVVWWVWVVWWVVWWWVVVWWWVWVWV, entry.RelativePath));
                
                WWWVWVWVVWVVWWWWVWWVWWVWVWWVWWWWWVVWVWVWVWVWVVW(definition, entry);
                
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.VVVVWWWVWWVWVVWWWVWWVVVWWWWVVVWWVVVWWWVWVVVVVWW(
                    string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WVVWWWWWWVWVVWWVWVVVWVVWWWWWWWWWVWWVWWWWVVWVWVW().WVVVWVVVWWVWVWWVVWVVVVWWWWVVWWWWWVWWVWWWWVVWWWV, entry.RelativePath), 
                    entry.Size);
                break;

            case PatchOperation.ChangedAttributes:
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WWWVVWVVVVVWWWWVVWWVWWVWVWVWWWWWVWWVVVVWWVWVWWW(
                    string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WVVWWWWWWVWVVWWVWVVVWVVWWWWWWWWWVWWVWWWWVVWVWVW().WVVWWVVWWWWVWVVWVVVWVWWVVVWVWVWWVVWWVWWWVWWWWWV, entry.RelativePath));
                
                VWWVWVVWVVVVWVWVWWVVWVVWVWWWWWWVVWWWVVVVVVVWVWW(definition, entry);
                
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.VVVVWWWVWWVWVVWWWVWWVVVWWWWVVVWWVVVWWWVWVVVVVWW(
                    string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.VVVWWVVVWVWVWVVWVVVVWWWWVVWWVWWWWWWWVWWVWVVWWVV.WWVWWVWVVVVVWWVVVVVVVWVWVWVWWWWWWVWWVVVWWWWWVVW, entry.RelativePath), 
                    entry.Size);
                break;
        }
    }

    /// <summary>
    /// True when the patch's From value equals a value held on the shared object, compared with
    /// Equals.
    /// </summary>
    bool IsFromInstalledVersion(PatchIndexEntry patch)
    {
        return patch.From.Equals(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WVVWVWVVWWVWWVWVVVVVVWVWVVVVWWWVWVWVVWVVVWWWWVW);
    }

    /// <summary>
    /// Returns true when at least one patch in the shared patch list satisfies the predicate method
    /// passed to Any, and false for an empty list.
    /// </summary>
    public bool VWWWVWWWVWWVVVVWWVVVVVWVWVVWWWWWWVVWWWVWWVVWWWW()
    {
        return WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WWVWWVWWVVVWWWWVVVVVVWVWWVVWVVVVWWWWVWWWWVWVWVW.Patches.Any(WWWVWWVWVWVVVVVVWWVVWVWVWWVVWVWVWWWWWVVVVWWWVWW);
    }

    /// <summary>
    /// Follows the same log, work and report pattern as ApplyEntry3 but calls a different worker
    /// for each operation. In the Deleted case the size also goes to a different method after the
    /// worker.
    /// </summary>
    void ApplyEntryInPlace(PatchDefinition definition, PatchDefinitionEntry entry)
    {
        var operation = entry.Operation;

        switch (operation)
        {
            case PatchOperation.Added:
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WWWVVWVVVVVWWWWVVWWVWWVWVWVWWWWWVWWVVVVWWVWVWWW(
                    string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WVVWWWWWWVWVVWWVWVVVWVVWWWWWWWWWVWWVWWWWVVWVWVW().WVWWVVVWWWVWWWVWWWVWWVVWVVWWVVWVWVWWVVVVWWWVWWV, entry.RelativePath));
                
                WWWWVVWWWWWVWWWWVWVWVWWWVWVWVWVWWWVWWWVVWWWVWVW(definition, entry);
                
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.VVVVWWWVWWVWVVWWWVWWVVVWWWWVVVWWVVVWWWVWVVVVVWW(
                    string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.VVVWWVVVWVWVWVVWVVVVWWWWVVWWVWWWWWWWVWWVWVVWWVV.VVWWWWWWWWVVWVWVVWWWVVWWVVWWVWWWWWWVVVWVVVVVVVW, entry.RelativePath), 
                    entry.Size);
                break;

            case PatchOperation.Deleted:
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WWWVVWVVVVVWWWWVVWWVWWVWVWVWWWWWVWWVVVVWWVWVWWW(
                    string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WVVWWWWWWVWVVWWVWVVVWVVWWWWWWWWWVWWVWWWWVVWVWVW().VVWWWWWWWWVWWVWWWVWVVWWWWWWVWVVWWVVVVVVWWVWVWWW, entry.RelativePath));
                
                VWWVWWVVWVVWWWWVVVWWWWWWVVVWVWWWVVWVWVVVVVWWVVW(definition, entry);
                
                // Unlike the other branches, this report goes through a separate method, though it
                // still receives the formatted path message and entry.Size.
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WVWWVWWVWWVVWVVVVVVVWWWVVWWWVWWVVWVWVVWVVVVWWWV(
                    string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WVVWWWWWWVWVVWWVWVVVWVVWWWWWWWWWVWWVWWWWVVWVWVW().VVWWWWWVVWWVVVWVWWVVVWWVWVVVWVVWWWVVWWWVWWWWVVW, entry.RelativePath), 
                    entry.Size);
                break;

            case PatchOperation.Updated:
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WWWVVWVVVVVWWWWVVWWVWWVWVWVWWWWWVWWVVVVWWVWVWWW(
                    string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WVVWWWWWWVWVVWWVWVVVWVVWWWWWWWWWVWWVWWWWVVWVWVW().VVWWWVWVWVVWVWWVWWVVVVVWWVWVVWWVVWWWVVVWWWVWVWV, entry.RelativePath));
                
                WWWVWVWVVWVVWWWWVWWVWWVWVWWVWWWWWVVWVWVWVWVWVVW(definition, entry);
                
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.VVVVWWWVWWVWVVWWWVWWVVVWWWWVVVWWVVVWWWVWVVVVVWW(
                    string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WVVWWWWWWVWVVWWVWVVVWVVWWWWWWWWWVWWVWWWWVVWVWVW().WVVVWVVVWWVWVWWVVWVVVVWWWWVVWWWWWVWWVWWWWVVWWWV, entry.RelativePath), 
                    entry.Size);
                break;

            case PatchOperation.ChangedAttributes:
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WWWVVWVVVVVWWWWVVWWVWWVWVWVWWWWWVWWVVVVWWVWVWWW(
                    string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.VVVWWVVVWVWVWVVWVVVVWWWWVVWWVWWWWWWWVWWVWVVWWVV.WVVWWVVWWWWVWVVWVVVWVWWVVVWVWVWWVVWWVWWWVWWWWWV, entry.RelativePath));
                
                WWWWWWWWWWWWWWWVVWWVVVWWWWVVVVWVVVVVVVVWVVWWWWW(definition, entry);
                
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.VVVVWWWVWWVWVVWWWVWWVVVWWWWVVVWWVVVWWWVWVVVVVWW(
                    string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WVVWWWWWWVWVVWWVWVVVWVVWWWWWWWWWVWWVWWWWVVWVWVW().WWVWWVWVVVVVWWVVVVVVVWVWVWVWWWWWWVWWVVVWWWWWVVW, entry.RelativePath), 
                    entry.Size);
                break;

                
            // Any other operation value is ignored without logging or reporting.
            default:
                break;
        }
    }

    /// <summary>
    /// Forwards the byte count unchanged to the same reporting method that OnDownloadProgress uses.
    /// </summary>
    void OnEntryProgress(long bytes)
    {
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.VVVVWWWVWWVWVVWWWVWWVVVWWWWVVVWWVVVWWWVWVVVVVWW(bytes);
    }

    /// <summary>
    /// Stores only the sum of each loaded definition's TotalSize, and entry sizes are not added
    /// here.
    /// </summary>
    void InitializeTotalSize()
    {
        // Two definitions of 100 and 50 bytes give 150, and no definitions give 0.
        long size = 0;

        foreach (var definition in WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WVWWVVVVVVWWWVVWVWVWVWWWVWVVWWVVWWWVVWWVVVWWVWW)
        {
            // The accumulator is a long with no checked block, so in C#'s default unchecked
            // context a total past long.MaxValue wraps around.
            size += definition.TotalSize;
        }

        // The sum is handed over once, after the loop finishes, and not once per definition.
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WVVWWVWVWVWWVWVVWVVVVWVVVVVWWWVWVVWWVVVWVWVWWVW(size);
    }

    /// <summary>
    /// For each loaded definition, adds every entry's Size and then the definition's own TotalSize.
    /// One definition with entries of 30 and 20 bytes and a TotalSize of 50 gives 100, and no
    /// definitions give 0.
    /// </summary>
    public long WVWWWVVWVVVVVWVVWWWVWWVVVWWVWVVVWWVWVVVVVWVVWWV()
    {
        long total = 0;

        foreach (var definition in WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.WVWWVVVVVVWWWVVWVWVWVWWWVWVVWWVVWWWVVWWVVVWWVWW)
        {
            // A definition with no entries adds only its TotalSize.
            foreach (PatchDefinitionEntry entry in definition.Entries)
            {
                total += entry.Size;
            }

            total += definition.TotalSize;
        }

        return total;
    }


}
