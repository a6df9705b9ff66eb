// 省市联动：填充 province / city 两个下拉框，initprovcity(省,市) 恢复已存的选择。
var provcity = {
	"北京": ["东城", "西城", "朝阳", "海淀"],
	"上海": ["黄浦", "徐汇", "浦东"],
	"天津": ["和平", "河西", "南开"],
	"重庆": ["渝中", "江北", "南岸"],
	"广东": ["广州", "深圳", "珠海", "汕头"],
	"江苏": ["南京", "苏州", "无锡"],
	"浙江": ["杭州", "宁波", "温州"],
	"山东": ["济南", "青岛", "烟台"],
	"辽宁": ["沈阳", "大连", "鞍山"],
	"四川": ["成都", "绵阳", "自贡"],
	"湖北": ["武汉", "宜昌", "襄阳"],
	"其它": ["其它"]
};
function fillcity(city) {
	var p = document.getElementById("province"), c = document.getElementById("city");
	c.options.length = 1;
	var list = provcity[p.value] || [];
	for (var i = 0; i < list.length; i++) {
		c.options[c.options.length] = new Option(list[i], list[i]);
		if (list[i] == city) c.selectedIndex = c.options.length - 1;
	}
}
function initprovcity(prov, city) {
	var p = document.getElementById("province");
	p.options.length = 1;
	for (var name in provcity) {
		p.options[p.options.length] = new Option(name, name);
		if (name == prov) p.selectedIndex = p.options.length - 1;
	}
	p.onchange = function () { fillcity(""); };
	fillcity(city);
}
