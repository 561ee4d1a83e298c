// Loads src/aspnetflash.js into a small window, navigator and document, and checks player
// detection and rendering.
const test = require("node:test");
const assert = require("node:assert");
const fs = require("node:fs");
const path = require("node:path");
const vm = require("node:vm");

const source = fs.readFileSync(path.join(__dirname, "..", "..", "src", "aspnetflash.js"), "ascii");

function load(plugins, ActiveXObject) {
	const elements = {
		Movie_object: { innerHTML: "" },
		Movie_HTMLAlternative: { style: { display: "" } }
	};
	const window = {
		navigator: { plugins: plugins },
		ActiveXObject: ActiveXObject,
		document: { getElementById: (id) => elements[id] || null }
	};
	window.window = window;
	vm.runInNewContext(source, window);
	return { window: window, elements: elements };
}

test("detection compares the installed player with the version asked for", () => {
	const flash10 = { "Shockwave Flash": { description: "Shockwave Flash 10.1 r53" } };
	const page = load(flash10).window;
	assert.strictEqual(page.ASPNetFlash_Detect("10.2"), false);
	assert.strictEqual(page.ASPNetFlash_Detect("11"), false);
	assert.strictEqual(page.ASPNetFlash_Detect("10.1"), true);
	assert.strictEqual(page.ASPNetFlash_Detect("9"), true);
	assert.strictEqual(page.ASPNetFlash_Detect("0"), true);
	assert.strictEqual(load({}).window.ASPNetFlash_Detect("0"), false);

	function ShockwaveFlash() { this.GetVariable = () => "WIN 10,1,53,64"; }
	const explorer = load(undefined, ShockwaveFlash).window;
	assert.strictEqual(explorer.ASPNetFlash_Detect("10.1.53"), true);
	assert.strictEqual(explorer.ASPNetFlash_Detect("10.1.54"), false);
});

test("render puts the markup into the holder and hides the alternative", () => {
	const page = load({});
	page.window.ASPNetFlash_renderObjectForID("Movie", "<object id='Movie_flash'></object>");
	page.window.ASPNetFlash_renderMediaObject("Movie");
	assert.strictEqual(page.elements.Movie_object.innerHTML, "<object id='Movie_flash'></object>");
	assert.strictEqual(page.elements.Movie_HTMLAlternative.style.display, "none");
});
