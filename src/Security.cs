/*
 * Hashes files with a caller-chosen algorithm, usually one of the shared instances in Algorithms,
 * and produces uppercase hex without separators. VerifyHashFromFile recomputes that hex and
 * compares it with the expected value ignoring case, so lowercase hex input also matches.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace GALREVAN.Framework.Common;

public static class Security
{
    /// <summary>
    /// These are process-wide instances shared by all callers. A HashAlgorithm object keeps state
    /// while hashing, which is why each use below locks on the instance.
    /// </summary>
    public static class Algorithms
    {
        public static readonly HashAlgorithm MD5 = new MD5CryptoServiceProvider();

        public static readonly HashAlgorithm SHA1 = new SHA1Managed();

        public static readonly HashAlgorithm SHA256 = new SHA256Managed();

        public static readonly HashAlgorithm SHA384 = new SHA384Managed();

        public static readonly HashAlgorithm SHA512 = new SHA512Managed();
    }

    /// <summary>
    /// Get the hash of the file with the specified algorithm.
    /// </summary>
    /// <param name="fileName">Please specify a filename.</param>
    /// <param name="algorithm">Please specify a hash algorithm.</param>
    /// <returns>The hash code.</returns>
    public static string GetHashFromFile(string fileName, HashAlgorithm algorithm)
    {
        // The file is read through a 100000-byte buffer and closed when the method returns. The
        // lock is taken after the file is opened, so several threads may open files at once but
        // hash them one at a time per algorithm.
        using (var stream = new BufferedStream(File.OpenRead(fileName), 100000))
        lock (algorithm)
        {
            return BitConverter.ToString(algorithm.ComputeHash(stream)).Replace("-", String.Empty);
        }
    }

    /// <summary>
    /// Verify if the file and the hash are matched.
    /// </summary>
    /// <param name="fileName">Please specify a filename.</param>
    /// <param name="algorithm">Please specify a hash algorithm.</param>
    /// <param name="hashInput">Please specify a hash input for comparing.</param>
    /// <returns>True:Match, False:Mismatch.</returns>
    public static bool VerifyHashFromFile(string fileName, HashAlgorithm algorithm, string hashInput)
    {
        bool isCorrect = false;
        using (var stream = new BufferedStream(File.OpenRead(fileName), 100000))
        lock (algorithm)
        {
            if (BitConverter.ToString(algorithm.ComputeHash(stream)).Replace("-", String.Empty).Equals(hashInput, StringComparison.OrdinalIgnoreCase))
            {
                isCorrect = true;
            }
        }

        return isCorrect;
    }
}
