/// <summary>
/// A store purchase sent to the server for checking.
/// </summary>
public class NetPurchaseInfo
{
	public ulong purchase_seq;
	public string store_prod_id;
	public string receipt_key;
	public string receipt;
	public string receipt_json;
	public string phone_idx;
	public bool restore;
	public PlatformCode platform;
	public MarketType market;
	public CountryCode country;
	public LanguageCode language;
	public UserTypeCode usertype;
}
