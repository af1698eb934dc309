using Newtonsoft.Json;
using Xunit;

// The packet encryption that NetProxy applies to every request and reply body.
public class PacketCipherTests
{
	[Fact]
	public void EncryptedJsonBodyDecryptsToTheSameJson()
	{
		string json = JsonConvert.SerializeObject(new { user_seq = 1234, name = "전사" });
		string sent = AES256Cipher.AES_encrypt(json);
		Assert.NotEqual(json, sent);
		Assert.Equal(json, AES256Cipher.AES_decrypt(sent));
	}
}
