<div id="@divx" style="position:fixed;left:@leftpx;top:@toppx"><embed src="@insertimg" type="application/x-shockwave-flash" width="@width" height="@height" /></div>
