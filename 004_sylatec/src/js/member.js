// Member forms (register.aspx, user_alter.aspx): province/city lists, prefill and submit.
var provinces = [
	["北京", "东城", "西城", "朝阳", "海淀"], ["上海", "黄浦", "徐汇", "浦东"], ["天津", "和平", "河西"], ["重庆", "渝中", "江北"],
	["河北", "石家庄", "唐山", "保定"], ["山西", "太原", "大同"], ["内蒙古", "呼和浩特", "包头"], ["辽宁", "沈阳", "大连"],
	["吉林", "长春", "吉林"], ["黑龙江", "哈尔滨", "大庆"], ["江苏", "南京", "苏州", "无锡"], ["浙江", "杭州", "宁波", "温州"],
	["安徽", "合肥", "芜湖"], ["福建", "福州", "厦门"], ["江西", "南昌", "九江"], ["山东", "济南", "青岛"],
	["河南", "郑州", "洛阳"], ["湖北", "武汉", "宜昌"], ["湖南", "长沙", "株洲"], ["广东", "广州", "深圳", "珠海"],
	["广西", "南宁", "桂林"], ["海南", "海口", "三亚"], ["四川", "成都", "绵阳"], ["贵州", "贵阳", "遵义"],
	["云南", "昆明", "大理"], ["西藏", "拉萨"], ["陕西", "西安", "宝鸡"], ["甘肃", "兰州", "天水"],
	["青海", "西宁"], ["宁夏", "银川"], ["新疆", "乌鲁木齐", "克拉玛依"], ["香港", "香港"], ["澳门", "澳门"], ["台湾", "台北", "高雄"]
];

function byId(id) { return document.getElementById(id); }

function provinceChange(index) {
	var city = byId("city");
	city.options.length = 0;
	for (var i = 1; i < provinces[index].length; i++) city.options.add(new Option(provinces[index][i], provinces[index][i]));
}

// Fills the province list, selects prov (or the first) and city.
function initprovcity(prov, city) {
	var p = byId("province");
	p.options.length = 0;
	for (var i = 0; i < provinces.length; i++) {
		p.options.add(new Option(provinces[i][0], provinces[i][0]));
		if (provinces[i][0] == prov) p.selectedIndex = i;
	}
	provinceChange(p.selectedIndex);
	byId("city").value = city;
	if (byId("city").selectedIndex < 0) byId("city").selectedIndex = 0;
}

// Prefills user_alter's form with the member's row.
function initQt(name, email, truename, sex, birthday, address, qq, tel, question, answer, msn, homepage) {
	byId("Text_name").value = name; byId("Text_email").value = email; byId("Text_truename").value = truename;
	byId(sex == "1" ? "Radio1" : "Radio2").checked = true;
	byId("Text_datatiem").value = birthday; byId("Text_address").value = address; byId("Text_qq").value = qq;
	byId("Text_tel").value = tel; byId("Text_question").value = question; byId("Text_answer").value = answer;
	byId("TextText_msn").value = msn; byId("Text_homepage").value = homepage;
}

// Checks the form, puts the chosen sex in select_num1 and posts the form.
function OKSub() {
	if (byId("Text_name").value.replace(/\s/g, "") == "") { alert("请输入您的用户名"); return; }
	if (byId("Text_pwd")) {
		var pwd = byId("Text_pwd").value;
		if (pwd.length < 6 || pwd.length > 20) { alert("密码长度为6-20个字符"); return; }
		if (pwd != byId("Text_pwd2").value) { alert("两次输入的密码不一致"); return; }
		if (!byId("checkXY").checked) { alert("请先阅读并接受服务协议"); return; }
	}
	if (byId("Text_homepage").value.substring(0, 7).toLowerCase() != "http://") { alert("个人主页必须以http://开头"); return; }
	byId("select_num1").value = byId("Radio1").checked ? "1" : "2";
	byId("Form1").submit();
}
