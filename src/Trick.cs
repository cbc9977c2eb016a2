/// <summary>
/// Every trick the rider can register with TrickControl.
/// </summary>
public enum Trick
{
	None,
	HeelWhip,
	TailWhip,
	FrontFlip,
	BackFlip,
	Right360,
	Left360,
	BarSpinRight,
	BarSpinLeft,
	OneHander,
	Bri,
	BunnyHop,
	NoFooter,
	TailGrab,
	BoardSlide,
	NoseGrind,
	TailGrind,
	SmithGrind,
	FeebleGrind,
	HandPlant,
	EggPlant,
	BarSpinBarSpin,
	FingerWhipLeft,
	FingerWhipRight,
	CannonBall,
	NothingFrontFlip,
	Balance,
	Nollie
}
