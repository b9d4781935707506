// Enums of the tutorial steps, set per step in the Inspector.

/// <summary>
/// Side from which the tutorial supporter slides in or out.
/// </summary>
public enum DirectionSupporter {
	LeftToScreen,
	RightToScreen
}

/// <summary>
/// Side of the target button where the tutorial arrow points from.
/// </summary>
public enum ArrowDirection {
	TOP_SIDE,
	LEFT_SIDE,
	RIGHT_SIDE
}

/// <summary>
/// Side of the screen where the instructor appears.
/// </summary>
public enum InstructorDirection {
	LEFT_SIDE,
	RIGHT_SIDE
}

/// <summary>
/// How the tutorial goes on to its next step.
/// </summary>
public enum InstructorNextAction {
	DELAY_TO_NEXT
}
