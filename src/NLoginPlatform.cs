/// <summary>
/// Login platforms stored in a signed byte, numbered 0 to 5 with None as zero.
/// </summary>
public enum NLoginPlatform : sbyte { None = 0, Dev = 1, GooglePlay = 2, AppleGameCenter = 3, TStore = 4, NaverAppStore = 5 }
