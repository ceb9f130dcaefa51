/// <summary>
/// What a grid cell holds and how its block is drawn, one byte per cell in level files.
/// 0 is empty, 1 to 39 are filled blocks shaped by their neighbours, 40 and up are angled blocks.
/// </summary>
public enum GridSpaceOrientation : byte
{
	None = 0,

	Centre_Alone = 1,
	Alone = Centre_Alone,
	Top_Alone,
	Bottom_Alone,
	Left_Alone,
	Right_Alone,

	Top_Left,
	Top_Right,
	Bottom_Left,
	Bottom_Right,
	Top_Left_Special,
	Top_Right_Special,
	Bottom_Left_Special,
	Bottom_Right_Special,

	Top_Surrounded,
	Bottom_Surrounded,
	Left_Surrounded,
	Right_Surrounded,
	Top_Surrounded_Special,
	Bottom_Surrounded_Special,
	Left_Surrounded_Special,
	Right_Surrounded_Special,

	Centre_Surrounded,
	Centre_Horizontal_Surrounded,
	Centre_Vertical_Surrounded,
	Cross_Hub,
	Upward_T_Hub,
	Downward_T_Hub,
	Leftward_T_Hub,
	Rightward_T_Hub,

	Top_Left_Inner_Corner,
	Top_Right_Inner_Corner,
	Bottom_Left_Inner_Corner,
	Bottom_Right_Inner_Corner,

	Right_Diagonal,
	Left_Diagonal,
	Upper_Left_Filled_Diagonal,
	Upper_Right_Filled_Diagonal,
	Lower_Left_Filled_Diagonal,
	Lower_Right_Filled_Diagonal,

	Upper_Left_Angled = 40,
	Upper_Right_Angled,
	Bottom_Left_Angled,
	Bottom_Right_Angled,
	Upper_Left_Angled_Vertical,
	Upper_Right_Angled_Vertical,
	Bottom_Left_Angled_Vertical,
	Bottom_Right_Angled_Vertical,
	Upper_Left_Angled_Horizontal,
	Upper_Right_Angled_Horizontal,
	Bottom_Left_Angled_Horizontal,
	Bottom_Right_Angled_Horizontal
}
