/*
 * Sends statistics about the current GameSession to the Analytics service. Session and team
 * logging run only for custom games. Match logging takes a custom-game path or an arcade path, and
 * other game types log nothing. Teams are numbered 1 to 4, and a player counts as human when its
 * computer level is None. GetTeamSetup encodes the team layout as a short string for the team
 * setup event.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class GameSessionAnalytics
{
    public static void LogSessionAnalytics()
    {
        if (GameSession.Instance.gameType==GameType.CustomGame)
        {
            Analytics.Instance.Log_CustomGame_Map(GameSession.Instance.mapData.sceneName);
            // A time limit of zero or less is logged as Infinite; any other limit is logged as its
            // number in text.
            Analytics.Instance.Log_CustomGame_TimeLimit(GameSession.Instance.timeLimit>0?GameSession.Instance.timeLimit.ToString():"Infinite");
            Analytics.Instance.Log_CustomGame_GameMode(GameSession.Instance.gameMode.ToString());
            Analytics.Instance.Log_CustomGame_HumanPlayerCount(GameSession.Instance.humanPlayers);
            Analytics.Instance.Log_CustomGame_ComputerPlayerCount(GameSession.Instance.computerPlayers);
        }

    }

    public static void LogTeamAnalytics()
    {
        if (GameSession.Instance.gameType==GameType.CustomGame)
        {
            // Team numbers 1 to 4 map to the letters A to D through teamNumber-1.
            string[] teamLetters = new string[]{"A","B","C","D"};
            for (int teamNumber=1; teamNumber<=4; teamNumber++)
            {
                // Empty teams are not logged.
                if (GameSession.Instance.GetTeamMembers(teamNumber).Count>0)
                {
                    Analytics.Instance.Log_CustomGame_TeamPlayerCount(teamLetters[teamNumber-1],GameSession.Instance.GetTeamMembers(teamNumber).Count);
                }
            }

            Analytics.Instance.Log_CustomGame_TeamSetup(GetTeamSetup());
        }

    }

    public static void LogMatchAnalytics(bool matchFinished)
    {
        if (GameSession.Instance.gameType==GameType.CustomGame)
        {
            LogMatchAnalyticsCustomGame(matchFinished);
        }
        else if (GameSession.Instance.gameType==GameType.Arcade)
        {
            LogMatchAnalyticsArcade(matchFinished);
        }
    }

    public static void LogMatchAnalyticsCustomGame(bool matchFinished)
    {
        // The session's end time minus its start time, truncated to an int when logged, so 95.8
        // becomes 95.
        float matchDuration = GameSession.Instance.matchEndTime - GameSession.Instance.matchStartTime;
        Analytics.Instance.Log_CustomGame_MatchDuration((int)matchDuration);
        Analytics.Instance.Log_CustomGame_MatchFinished(matchFinished);

        for (int teamNumber = 1; teamNumber<5; teamNumber++)
        {
            if (GameSession.Instance.GetComputerLevel(teamNumber)==ComputerLevel.None)
            {
                MechProfile mechProfile = GameSession.Instance.GetMechProfile(teamNumber);
                Analytics.Instance.Log_CustomGame_Equip(mechProfile);
            }
        }

        // Winning and losing equipment are logged only for finished matches, once per human
        // player, depending on whether that player is in endGame.winners.
        if (matchFinished)
        {
            for (int teamNumber = 1; teamNumber<5; teamNumber++)
            {
                List<int> players = GameSession.Instance.GetTeamMembers(teamNumber);
                foreach (int player in players)
                {
                    if (GameSession.Instance.GetComputerLevel(player)==ComputerLevel.None)
                    {
                        if (GameSession.Instance.endGame.winners.Contains(player))
                        {
                            MechProfile mechProfile = GameSession.Instance.GetMechProfile(player);
                            Analytics.Instance.Log_CustomGame_WinningEquip(mechProfile);
                        }
                        else
                        {
                            MechProfile mechProfile = GameSession.Instance.GetMechProfile(player);
                            Analytics.Instance.Log_CustomGame_LosingEquip(mechProfile);
                        }
                    }
                }
            }
        }
    }

    public static void LogMatchAnalyticsArcade(bool matchFinished)
    {
        // Arcade looks only at player 1 for the result and at player 2's computer level for the
        // difficulty.
        bool winner = GameSession.Instance.endGame.winners.Contains(1);
        Analytics.Instance.Log_Arcade_MatchFinished(matchFinished);
        Analytics.Instance.Log_Arcade_Winner(winner);
        Analytics.Instance.Log_Arcade_Difficulty(GameSession.Instance.GetComputerLevel(2));

        // The equipment logged is always player 1's; only the event changes with the result.
        if (winner)
        {
            Analytics.Instance.Log_Arcade_WinningEquip(GameSession.Instance.GetMechProfile(1));
        }
        else
        {
            Analytics.Instance.Log_Arcade_LosingEquip(GameSession.Instance.GetMechProfile(1));
        }
    }

    /// <summary>
    /// Joins the setups of non-empty teams with "-". If team 1 has a human then a computer, team 2
    /// is empty and team 3 has one computer, the result is "PC-C".
    /// </summary>
    public static string GetTeamSetup()
    {
        string output = string.Empty;
        for (int teamNumber = 1; teamNumber<=4; teamNumber++)
        {
            if (GameSession.Instance.GetTeamMembers(teamNumber).Count>0)
            {
                // A separator goes only between entries, so the string never starts or ends with a
                // dash.
                if (output.Length > 0)
                {
                    output += "-";
                }
                output+=GetTeamSetup(teamNumber);
            }
        }
        return output;
    }

    /// <summary>
    /// One letter per member in list order: P when the computer level is None, C otherwise.
    /// </summary>
    public static string GetTeamSetup(int teamNumber)
    {
        string output =string.Empty;
        foreach (int playerNumber in GameSession.Instance.GetTeamMembers(teamNumber))
        {
            if (GameSession.Instance.GetComputerLevel(playerNumber)==ComputerLevel.None)
            {
                output+="P";
            }
            else
            {
                output+="C";
            }
        }
        return output;
    }
}
