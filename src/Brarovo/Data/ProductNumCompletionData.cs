namespace Brarovo.Data
{
	/// <summary>An entry of the completion list of product numbers.</summary>
	public class ProductNumCompletionData
	{
		public Product Product { get; set; }
	}
}
