/*
 * Stores the progress object in PlayerPrefs as serialized text, with a salted SHA-1 hash kept
 * under a separate key. Saving writes both values and flushes with PlayerPrefs.Save. Loading
 * accepts the text only when the recomputed hash matches and deserialization succeeds; otherwise
 * it can fall back to a default save. LoadSaveOrCreateNew fills The.progress once and sets
 * isReady, and SaveProgressToServer saves locally before uploading for authorized users.
 */
using System;
using UnityEngine;

public static class Saves
{
    const string SaveKey = "Progress";
    const string HashKey = "ProgressHash";
    const string Salt = "Cod#Save@2";

    /// <summary>
    /// Becomes true only when LoadSaveOrCreateNew runs; nothing in this class resets it.
    /// </summary>
    public static bool isReady;

    public static string GetSaveTextAndHash(ProgressAbstract progress, out string hash)
    {
        string text = progress.Serialize();
        // The hash covers the text plus Salt so that LoadSave can recompute it the same way;
        // changing Salt makes every existing save fail the check.
        hash = Encryption.Sha1ToBase64(text + Salt);
        return text;
    }

    /// <summary>
    /// Returns null when nothing valid is stored and createIfMissing is false. A hash mismatch or a
    /// deserialization exception is logged and then treated like a missing save.
    /// </summary>
    public static ProgressAbstract LoadSave(bool createIfMissing)
    {
        string text = PlayerPrefs.GetString(SaveKey, string.Empty);
        ProgressAbstract progress = null;
        if (!string.IsNullOrEmpty(text))
        {
            if (Encryption.Sha1ToBase64(text + Salt) != PlayerPrefs.GetString(HashKey, string.Empty))
            {
                Debug.LogError("Local save is broken");
            }
            else
            {
                try
                {
                    progress = The.setup.DeserializeProgress(text);
                }
                catch (Exception exception)
                {
                    Debug.LogError(exception);
                }
            }
        }
        if (progress == null && createIfMissing)
        {
            progress = The.setup.CreateDefaultSave();
        }
        return progress;
    }

    public static void LoadSaveOrCreateNew()
    {
        // Progress that is already loaded is kept, so repeated calls don't reload or overwrite it.
        if (The.progress == null)
        {
            The.progress = LoadSave(true);
        }
        isReady = true;
    }

    public static void CheckProgress()
    {
        if (The.progress != null)
        {
            The.progress.Check();
        }
    }

    /// <summary>
    /// Does nothing when no progress is loaded. Text and hash are written together so that the next
    /// LoadSave reads a matching pair.
    /// </summary>
    public static void SaveProgress()
    {
        if (The.progress == null)
        {
            return;
        }
        string hash;
        string text = GetSaveTextAndHash(The.progress, out hash);
        PlayerPrefs.SetString(SaveKey, text);
        PlayerPrefs.SetString(HashKey, hash);
        PlayerPrefs.Save();
    }

    public static void SaveProgressToServer()
    {
        // The local save runs first, so the device copy is updated even when the user is not
        // authorized and no upload happens.
        SaveProgress();
        if (The.progress != null && Auth.IsAuthorized())
        {
            OnlineSaves.SaveToServer();
        }
    }
}
