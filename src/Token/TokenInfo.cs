/*
 * The decoded contents of a level token, with Tick holding DateTimeExpired as a tick offset.
 */
using System;

namespace GALREVAN.Framework.Common.Token;

public class TokenInfo
{
    public Guid ObjectId { get; set; }
    public int Level { get; set; }
    public long Tick { get; set; }
    public DateTime DateTimeExpired { get; set; }
}
