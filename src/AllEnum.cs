/// <summary>
/// Shared enums: easing curve names from quadratic through elastic, plus linear and spring; the
/// game modes; and wrap modes ONCE, LOOP and PINGPONG with FOREVER variants. The last two lists end
/// in END.
/// </summary>
public enum ANIMATIONTYPE { easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic,
				easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart,
				easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
				easeInSine, easeOutSine, easeInOutSine, easeInExpo,
				easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc,
				linear, spring, easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic }; //easein easeout easeinout
public enum GameMode { CHECKPOINT, DROP, TIME, CLIMB, END }
public enum WRAPMODE
{
	ONCE,
	LOOP,
  	LOOPFOREVER,
   	PINGPONG,
	PINGPONGFOREVER,
  	END
}
