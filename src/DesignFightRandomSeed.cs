/// <summary>
/// 스킬 전투력 테이블
/// </summary>
public class DesignFightRandomSeed
{
	/// <summary>
	/// Index of this row.
	/// </summary>
	public int _index;
	/// <summary>
	/// One of ten separate fields, _character1 to _character10, so an eleventh needs a new field.
	/// </summary>
	public int _character1;
	public int _character2;
	public int _character3;
	public int _character4;
	public int _character5;
	public int _character6;
	public int _character7;
	public int _character8;
	public int _character9;
	public int _character10;
}
