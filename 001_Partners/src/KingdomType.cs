//****************************************************************************
/// <summary>
/// Types of kingdoms available in the game.
/// </summary>
public enum KingdomType
{
	Invalid = -1,	/// Invalid kingdom type.

	// Screen kingdoms.
	DustValley,		/// Dust valley kingdom type.
	MotoCity,		/// Moto city kingdom type.
	CapitalistHill,	/// Capitalist hill kingdom type.
	MoneyWood,		/// Money wood kingdom type.
	Tapan,			/// Tapan kingdom type.
	TycoonIsland,	/// Tycoon island kingdom type.

	// Spaceship kingdom.
	SkyForceOne,	/// Sky force one kingdom type.
	
	// Space kingdoms.
	Moonwaukee,		/// Moonwaukee kingdom type.
	Marstropolis,	/// Marstropolis kingdom type.
	PortEuropa,		/// Port europa kingdom type.
	SpaceVegas,		/// Space vegas kingdom type.
	HomeworldZeta,	/// Homeworld zeta kingdom type.

	// jungle kingdoms.
	RioDeBonobo,	/// Rio de bonobo kingdom type.
	Bananarock,		/// Bananarock kingdom type.
	Apelantis,		/// Apelantis kingdom type.
	Bananalot,		/// Banana lot kingdom type.
	Gorillondon,	/// Gorillondon kingdom type.
	Chimpopolis,	/// Chimpopolis kingdom type.
	COUNT_DEVELOPMENT_ONLY,	/// Count of the real kingdoms above; not a kingdom.
	
	// Temp prestige kingdoms.
	RocketToSpace = 101,		/// Rocket to space kingdom type.
	PortalToJungle	= 102,		/// Portal to jungle kingdom type.
	
	// Coming soon kingdom.
	ComingSoon = 200		/// Coming soon kingdom type.
}
