/*
 * Declares the game's enums: game modes, node skins, node colours and figure shapes. Members carry
 * no explicit values, so each is numbered from 0 in declaration order.
 */
namespace Enums
{
	public enum ModeGame
	{
		CLASSIC,
		BARK_BEETLE,
		BREAKE
	}
	public enum SkinNode
	{
		RAPAN,
		MEDUZA,
		RAKOVINA,
		VODOROSLA,
		STAR,
		ULITKA,
		KONEK,
		RAK,
		FISH,
		EZH
	}
	/// <summary>
	/// NONE is 0, the default value of any uninitialised ColorNode field.
	/// </summary>
	public enum ColorNode
	{
		NONE,
		GREY,
		GREEN,
		BLUE,
		YELLOW,
		RED
	}
	/// <summary>
	/// Any stored integer form depends on this order, so inserting a member shifts every later
	/// value.
	/// </summary>
	public enum FigureForm
	{
		NONE,
		CUBE_2x2,
		CUBE_3x3,
		LINE_2_VERTICAL,
		LINE_3_VERTICAL,
		LINE_4_VERTICAL,
		LINE_5_VERTICAL,
		LINE_2_HORISONTAL,
		LINE_3_HORISONTAL,
		LINE_4_HORISONTAL,
		LINE_5_HORISONTAL,
		ANGLE_3_LEFT,
		ANGLE_3_TOP,
		ANGLE_3_RIGHT,
		ANGLE_3_BOTTOM,
		ANGLE_4_LEFT,
		ANGLE_4_TOP,
		ANGLE_4_RIGHT,
		ANGLE_4_BOTTOM,
		DOT,
		T_LEFT,
		T_TOP,
		T_RIGHT,
		T_BOTTOM,
		X,
		P_LEFT,
		P_TOP,
		P_RIGHT,
		P_BOTTOM,
		ANGLE_5_LEFT,
		ANGLE_5_TOP,
		ANGLE_5_RIGHT,
		ANGLE_5_BOTTOM,
		Z_LEFT,
		Z_TOP,
		ZIG_TOP,
		ZIG_RIGHT,
		ZIG_BOTTOM,
		ZIG_LEFT,
		Z2_LEFT,
		Z2_TOP,
		H_LEFT,
		H_TOP,
		FINGER_1_TOP,
		FINGER_1_RIGHT,
		FINGER_1_BOTTOM,
		FINGER_1_LEFT,
		FINGER_2_TOP,
		FINGER_2_RIGHT,
		FINGER_2_BOTTOM,
		FINGER_2_LEFT,
		FINGER_3_TOP,
		FINGER_3_RIGHT,
		FINGER_3_BOTTOM,
		FINGER_3_LEFT,
		CUBE_7x7_LEFT,
		CUBE_7x7_RIGHT
	}
}
