<div id="@divx"><a href="@inserturl" target="_blank" title="@title"><img src="@insertimg" alt="@title" /></a></div>
