/*
 * Holds the retry limit for failed imports, which is 3 unless configured.
 */
namespace QualaNor.DataIntegration.Options
{
	public class TransactionHistoryOptions
	{
		public int ImportFailureMaxRetryCount { get; set; } = 3;
	}
}
