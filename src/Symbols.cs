/// <summary>
/// The game's named string constants. Each holds its own name as an opaque token; nothing is decoded.
/// </summary>
public static class Symbols
{
	/// <summary>
	/// Each value equals its own identifier, so renaming a constant here also changes the string it
	/// yields. Keep the name and the value in step.
	/// </summary>
	public const string Acceleration_colon = "Acceleration_colon";
	public const string Accuracy = "Accuracy";
	public const string Assists = "Assists";
	public const string Captures = "Captures";
	public const string Collected = "Collected";
	public const string ColoredNumberStart = "ColoredNumberStart";
	public const string Deaths = "Deaths";
	public const string GET_PREFIX = "GET_PREFIX";
	public const string GREEN_COLOR_TAG = "GREEN_COLOR_TAG";
	public const string Games_played = "Games_played";
	public const string Garage_GUI_is_not_available_right_now = "Garage_GUI_is_not_available_right_now";
	public const string Handling_colon = "Handling_colon";
	public const string Hits = "Hits";
	public const string KD = "KD";
	public const string Kills = "Kills";
	public const string Level = "Level";
	public const string M = "M";
	public const string Nitro_colon = "Nitro_colon";
	public const string Play_time_lower_case = "Play_time_lower_case";
	public const string RED_COLOR_TAG = "RED_COLOR_TAG";
	public const string Shots_fired = "Shots_fired";
	/// <summary>
	/// This value matches its identifier character for character, trailing underscore included,
	/// like every other entry here.
	/// </summary>
	public const string Sub_header_sub_header_sub_header_sub_header_sub_header_sub_header_sub_header_sub_header_sub_header_sub_header_ = "Sub_header_sub_header_sub_header_sub_header_sub_header_sub_header_sub_header_sub_header_sub_header_sub_header_";
	public const string Top_speed_colon = "Top_speed_colon";
	public const string battles_prefix = "battles_prefix";
	public const string cant_be_bought_in_starter_mode = "cant_be_bought_in_starter_mode";
	public const string cant_be_bought_in_web_player = "cant_be_bought_in_web_player";
	public const string dollar = "dollar";
	public const string heavy_weight = "heavy_weight";
	public const string light_weight = "light_weight";
	public const string medium_weight = "medium_weight";
	public const string multspace = "multspace";
	public const string non_buyable_special_unlock = "non_buyable_special_unlock";
	public const string number_no_points = "number_no_points";
	public const string or_after = "or_after";
	public const string percent = "percent";
	public const string space = "space";
	public const string tag_color_end = "tag_color_end";
	public const string unlocked_on_level_prefix = "unlocked_on_level_prefix";
	public const string zero_point_zero_zero = "zero_point_zero_zero";
}
