<div id="@divx"><marquee scrollamount="@insertspeed"><a href="@inserturl" target="_blank" title="@title"><img src="@insertimg" alt="@title" width="@width" height="@height" /></a></marquee></div>
