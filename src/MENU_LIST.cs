// The game's menus. ML_MAX stays last: SwitchMenu ignores it and everything past it.
public enum MENU_LIST {
	ML_INITIAL_LOGIN,
	ML_HOME,
	ML_INFO,
	ML_LEADERBOARD,
	ML_CART,
	ML_MORE_STARS,
	ML_CONFIRM,
	ML_MAP,
	ML_WHEEL_OF_FORTUNE,
	ML_SPINNING_LIGHTS,
	ML_FART_CHECKIN,
	ML_SLOT_MACHINE,
	ML_MAX
}
