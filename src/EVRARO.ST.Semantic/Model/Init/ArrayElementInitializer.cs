/*
 * Immutable value that pairs one element initializer with an optional repetition count and the
 * source location where that count was written.
 */
using System;
using JetBrains.Annotations;
using AX.Text;

namespace EVRARO.ST.Semantic.Model.Init
{
	[PublicAPI]
	public readonly struct ArrayElementInitializer
	{
		[CanBeNull]
		public Location RepetitionLocation { get; }

		public decimal RepetitionCount { get; }

		[NotNull]
		public ISemanticInitializer Initializer { get; }

		public ArrayElementInitializer([CanBeNull] Location repetitionLocation, decimal repetitionCount, [NotNull] ISemanticInitializer initializer)
		{
			RepetitionLocation = repetitionLocation;
			RepetitionCount = repetitionCount;
			// Only the initializer is checked here; a null location and any count, including zero
			// or a fraction, are stored unchanged.
			Initializer = initializer ?? throw new ArgumentNullException(nameof(initializer));
		}
	}
}
