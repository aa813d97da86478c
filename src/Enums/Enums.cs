/// <summary>
/// Declares the shared enumerations: build targets, leaderboard, stat and achievement identifiers,
/// mouse buttons and stat kinds at top level, plus mover kinds, states, colours and directions in
/// the Enums namespace.
/// </summary>
public enum TargetType {
    Steam,
    Android,
    iOS,
}

public enum LeaderboardID {
    SECONDS_SURVIVED, BIGGEST_STREAK
}

public enum StatID {
    ST_USER_INT_TOTAL_BAD_GUYS,
    ST_USER_INT_TOTAL_GOOD_GUYS,
    ST_GLOBAL_INT_TOTAL_BAD_GUYS,
    ST_GLOBAL_INT_TOTAL_GOOD_GUYS,
    ST_GLOBAL_INT_PLAYERS_LEVEL_1,
    ST_GLOBAL_INT_PLAYERS_LEVEL_2,
    ST_GLOBAL_INT_PLAYERS_LEVEL_3,
    ST_GLOBAL_INT_PLAYERS_LEVEL_4,
    ST_GLOBAL_INT_PLAYERS_LEVEL_5,
    ST_GLOBAL_INT_CUSTOM_LEVELS_PLAYED,
}

public enum AchievementID {
    ACH_COMPLETED_LEVEL_1,
    ACH_COMPLETED_LEVEL_2,
    ACH_COMPLETED_LEVEL_3,
    ACH_COMPLETED_LEVEL_4,
    ACH_COMPLETED_LEVEL_5,
    ACH_PERFECT_SCORE_ALL_LEVELS,
    ACH_RETRY_LEVEL_64_TIMES,
    ACH_PLAYED_CUSTOM_LEVEL,
    ACH_COMPLETED_CUSTOM_LEVEL,
    ACH_ENDLESS_MODE_64_SECONDS,
}

public enum Mouse_Button {
    Left,
    Right,
    Middle
}

public enum StatType {
    INT, FLOAT, AVG
}

namespace Enums {
    public enum MoverType {
        Enemy, Friend, None
    }

    public enum MoverState {
        /// <summary>
        /// Inactive is 0, so a newly defaulted MoverState field reads as Inactive.
        /// </summary>
        Inactive, OnScene, Dying
    }

    public enum RRColor {
        /// <summary>
        /// Purple equals Red plus Blue (1 + 2 = 3), and no member is 0, so default(RRColor) matches
        /// no named colour.
        /// </summary>
        Red = 1, Blue = 2, Purple = 3, Green = 4
    }

    public enum Direction {
        /// <summary>
        /// None is 4, sitting between the straight directions (0 to 3) and the diagonals (5 to 8),
        /// so code that casts integers to Direction must allow for that gap.
        /// </summary>
        Left, Up, Right, Down, None, LeftUp, UpRight, RightDown, DownLeft
    }
}
