<div id="@divx" style="position:fixed;right:@leftpx;top:@toppx"><a href="@inserturl" target="_blank" title="@title"><img src="@insertimg" alt="@title" width="@width" height="@height" /></a></div>
