/// <summary>
/// Sizes run from Small to Large; CityDetails casts 0..2 onto them.
/// </summary>
public enum CitySize
{
	Small,
	Medium,
	Large
}
