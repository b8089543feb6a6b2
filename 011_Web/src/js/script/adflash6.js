<div id="@divx"><embed src="@insertimg" type="application/x-shockwave-flash" /></div>
