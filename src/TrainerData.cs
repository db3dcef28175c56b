/*
 * Plain class of public fields describing one trainer, with no methods or logic.
 */
using System.Numerics;
using Nethereum.ABI.FunctionEncoding.Attributes;

public class TrainerData
{
	public int birthTime;
	public string username;
	public int starterId;
	public int currLocation;
	public bool isBusy;
	public string owner;
}
