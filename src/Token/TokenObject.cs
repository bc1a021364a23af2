/*
 * Input to DefaultTokenProvider.CreateToken: the id and payload to embed plus optional validity
 * bounds. The obsolete DateTimeExpired maps onto ValidTo and reads MinValue when it is unset.
 */
using System;

namespace GALREVAN.Framework.Common.Token;

public class TokenObject<T>
{
	public Guid ObjectId { get; set; }

	public T? TokenContent { get; set; }

	public DateTime? ValidFrom { get; set; }

	public DateTime? ValidTo { get; set; }

	[Obsolete("Use ValidTo instead.")]
	public DateTime DateTimeExpired
	{
		get { return ValidTo == null ? DateTime.MinValue : ValidTo.Value; }
		set { ValidTo = value; }
	}
}
