<div id="@divx"><marquee scrollamount="@insertspeed"><embed src="@insertimg" type="application/x-shockwave-flash" width="@width" height="@height" /></marquee></div>
