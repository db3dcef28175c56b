/*
 * Nethereum output type that decodes one returned address array into a list of player address
 * strings.
 */
using System.Collections.Generic;
using UnityEngine;
using Nethereum.ABI.FunctionEncoding.Attributes;

[FunctionOutput]
public class Leaderboard
{

    [Parameter("address[]", "players", 1)]
    public List<string> Players { get; set; }
}
