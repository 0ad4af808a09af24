/// <summary>
/// UNLOCKED is zero, so the default lock type needs no key.
/// </summary>
public enum ItemKeyLockType {
	UNLOCKED, //none required to unlock, completely unlocked
	BASIC_LOCK, //needs simple key
	UNIQUE_LOCK //needs unique key
}
