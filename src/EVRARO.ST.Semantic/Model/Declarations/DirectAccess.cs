/*
 * Holds a direct address as a memory area, validity flag, bit width and bit offset, all fixed at
 * construction.
 */
namespace EVRARO.ST.Semantic.Model.Declarations
{
	internal class DirectAccess : IDirectAccess
	{
		public DirectAccess(DirectAccessArea area, bool isValid, int bitWidth, ulong bitOffset)
		{
			Area = area;
			BitWidth = bitWidth;
			BitOffset = bitOffset;
			IsValid = isValid;
		}

		public DirectAccessArea Area { get; }
		public int BitWidth { get; }
		public ulong BitOffset { get; }
		public bool IsValid { get; }
	}
}
