/*
 * Names the plain and keyed hash algorithms a caller can choose from.
 */
namespace GALREVAN.Framework.Common;

public enum AlgorithmType
{
    MD5,
    SHA1,
    SHA256,
    SHA384,
    SHA512,
    HMACMD5,
    HMACSHA1,
    HMACSHA256,
    HMACSHA384,
    HMACSHA512
}
