/*
 * Pairs an arbitrary value with an integer score.
 */
namespace GALREVAN.Framework.Common;

public class ObjectScore
{
	public object Value { get; set; }

	public int Score { get; set; }
}
