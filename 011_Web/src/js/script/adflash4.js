<div id="@divx"><embed src="@insertimg" type="application/x-shockwave-flash" width="@width" height="@height" /></div>
