/*
 * Status codes in which zero means success and each negative value names a failure case.
 */
namespace QuavaDor
{
	public enum IntErr
	{
		INT_OK = 0,
		INT_SOLUTIONUNDEFINED = -1,
		INT_PLANESCOINSIDE = -2,
		INT_DISCRIMINANTNEGATIVE = -3,
		INT_DISCRIMINANTZERO = -4,
		INT_CFGBISZERO = -5
	}
}
