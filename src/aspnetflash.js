// ASPNetFlash core client script: Flash Player detection and rendering of the movie markup.

var ASPNetMedia = window.ASPNetMedia || {};
ASPNetMedia.FlashObjects = ASPNetMedia.FlashObjects || {};

// The script wrapper of one control's movie.
ASPNetMedia.FlashProto = function (id) {
	this.id = id;
	this.movie = ASPNetFlash.FindFlashMovie(id);
};

var ASPNetFlash = {
	// The object element of a control, whose id is the control's client ID plus "_flash".
	FindFlashMovie: function (id) {
		return document.getElementById(id + "_flash");
	}
};

// The installed player's version as numbers, e.g. [10, 1, 53], or null when there is none.
function ASPNetFlash_PlayerVersion() {
	var description = null;
	if (navigator.plugins && navigator.plugins["Shockwave Flash"]) {
		// e.g. "Shockwave Flash 10.1 r53"
		description = navigator.plugins["Shockwave Flash"].description;
	} else if (typeof ActiveXObject != "undefined") {
		// e.g. "WIN 10,1,53,64"
		try {
			description = new ActiveXObject("ShockwaveFlash.ShockwaveFlash").GetVariable("$version");
		} catch (e) {
		}
	}
	return description ? description.match(/\d+/g) : null;
}

// True when the installed player's version is at least the dotted version asked for ("0": any player).
function ASPNetFlash_Detect(version) {
	var installed = ASPNetFlash_PlayerVersion();
	if (!installed) {
		return false;
	}
	var wanted = String(version).split(".");
	for (var i = 0; i < wanted.length; i++) {
		var have = parseInt(installed[i] || "0", 10);
		var want = parseInt(wanted[i] || "0", 10);
		if (have != want) {
			return have > want;
		}
	}
	return true;
}

// Puts the object markup into the control's holder.
function ASPNetFlash_renderObjectForID(id, objectCode) {
	document.getElementById(id + "_object").innerHTML = objectCode;
}

// Hides the control's HTML alternative once the movie is rendered.
function ASPNetFlash_renderMediaObject(id) {
	var alternative = document.getElementById(id + "_HTMLAlternative");
	if (alternative) {
		alternative.style.display = "none";
	}
}
