/// <summary>
/// Stores a product identifier so that Consume can later pass it to GoogleIAB.consumeProduct.
/// </summary>
public class GoogleIabConsumeHelper {
	public string sku;

	public GoogleIabConsumeHelper(string s) {
		sku = s;
	}

	public void Consume() {
		GoogleIAB.consumeProduct(sku);
	}
}
