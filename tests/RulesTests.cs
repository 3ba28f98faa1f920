/*
 * Tests smaller pieces in isolation: the logger's line format, the e-coupon text file reader, the
 * encrypted round trip of registration data through the serializer, and StringTools.Split. The
 * data test reads the controller's private key by reflection, so encryption and decryption use the
 * same key the program uses.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using ApplicationLogger;
using RendavanRegistration;
using Xunit;

public class RulesTests
{
	[Fact]
	public void LoggerAppendsOneTimestampedLineWithItsLevelAndNeverThrows()
	{
		string log = Path.GetTempFileName();
		Logger.LogErrorMsg(log, "File.cs", "Method", "went wrong");
		// A null path must not throw or write anything, so the file holds only the error line.
		Logger.LogInformationMsg(null, "File.cs", "Method", "no file");
		string[] lines = File.ReadAllLines(log);
		Assert.Single(lines);
		// The line must carry the date and time to the second, then the level in upper case inside
		// brackets, then file, method and message.
		Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d \[ERROR\] File\.cs Method: went wrong$", lines[0]);
	}

	[Fact]
	public void ECouponFileReaderLoadsAGoodFileAndRefusesAnIncompleteOrMissingOne()
	{
		string good = Path.GetTempFileName();
		File.WriteAllLines(good, new[] { "Message: Save now", "URL: http://shop.example/r?a=1", "Code: C-1" });
		ECoupon coupon = new ECoupon();
		Assert.True(new ECouponFileReader(good).LoadECoupon(coupon));
		Assert.Equal("http://shop.example/r?a=1", coupon.URL);

		string bad = Path.GetTempFileName();
		// Without the URL line the reader returns false. A path that does not exist also returns
		// false instead of throwing.
		File.WriteAllLines(bad, new[] { "Message: Save now", "Code: C-1" });
		Assert.False(new ECouponFileReader(bad).LoadECoupon(new ECoupon()));
		Assert.False(new ECouponFileReader(bad + ".missing").LoadECoupon(new ECoupon()));
	}

	[Fact]
	public void SavedDataDecryptsWithTheProgramsKeyOnlyAndTheFileTakesNoOtherType()
	{
		Assert.True(Directory.Exists(App.Dir)); // the machine's settings, as the program has them
		string key = (string)typeof(RegistrationController).GetField("m_regDataCryptoKey", BindingFlags.NonPublic | BindingFlags.Instance)
			.GetValue(new RegistrationController());
		Assert.Equal(24, key.Length);
		RegistrationData data = new RegistrationData("Smith", "Ann", "ann@example.com", "Acme", 1, ProductUseValues.Business);
		// After encryption the fields hold ciphertext, so LastName no longer reads "Smith".
		Assert.True(data.EncryptUserData(key));
		Assert.NotEqual("Smith", data.LastName);

		string file = Path.GetTempFileName();
		Assert.True(RegistrationDataSerializer.Serialize(file, data));
		RegistrationData wrong = RegistrationDataSerializer.Deserialize(file);
		// A different key of the same length must not recover the name: either the call fails or
		// the text differs.
		Assert.False(wrong.DecryptUserData("0123456789abcdef01234567") && wrong.LastName == "Smith");
		RegistrationData loaded = RegistrationDataSerializer.Deserialize(file);
		Assert.True(loaded.DecryptUserData(key));
		Assert.Equal(new[] { "Smith", "Ann", "ann@example.com", "Acme" },
			new[] { loaded.LastName, loaded.FirstName, loaded.EmailAddress, loaded.CompanyName });
		Assert.Equal(RegistrationData.ProductUse.ProductUseBusiness, loaded.Use);

		// A field that does not decrypt: the data stays as it was and the call says so.
		RegistrationData damaged = RegistrationDataSerializer.Deserialize(file);
		// LastName is still ciphertext here. Replacing the e-mail with text that is not ciphertext
		// makes decryption fail, and the last name is left undecrypted as well.
		string lastName = damaged.LastName;
		damaged.EmailAddress = "damaged";
		Assert.False(damaged.DecryptUserData(key));
		Assert.Equal(lastName, damaged.LastName);

		// With a serialized Version in the file instead of registration data, Deserialize returns
		// null rather than throwing.
		using (Stream stream = File.Create(file))
			new BinaryFormatter().Serialize(stream, new Version(1, 0));
		Assert.Null(RegistrationDataSerializer.Deserialize(file));
	}

	[Fact]
	public void SplitFindsADelimiterOfSeveralCharactersAnywhere()
	{
		// "::" is matched as a whole delimiter, so "a::bc::d" yields three parts.
		Assert.Equal(new[] { "a", "bc", "d" }, StringTools.Split("a::bc::d", "::"));
	}
}
