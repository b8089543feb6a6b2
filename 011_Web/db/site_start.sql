-- What a new install's site database holds for the site's start (Global.asax.cs Application_Start), after site.sql.

-- a new install is a main site with the plain flag "0" in buildByAsp (not yet the encrypted flag|company|serial),
-- which calderoFunctionControle.IsStandAlone reads at start
INSERT INTO AspProperty (url, space, usedImagesSpace, usedBackupSpace, usedSpace, buildByAsp) VALUES ('', 0, 0, 0, 0, '0')
GO

-- db: what the site's tables hold on a new install.

-- menu modes (menu.modeId), named as MenuSetPreview's comments name them: 1 a page (channel) with its own layout,
-- 2 a menu, 3 an address, 4 a column (bigClass)
SET IDENTITY_INSERT mode ON
INSERT INTO mode (pkId, name) VALUES (1, '单栏目')
INSERT INTO mode (pkId, name) VALUES (2, '一级栏目')
INSERT INTO mode (pkId, name) VALUES (3, '网址')
INSERT INTO mode (pkId, name) VALUES (4, '多栏目')
SET IDENTITY_INSERT mode OFF
GO

-- the groups the admin filters module types by (template.typeId)
SET IDENTITY_INSERT templateType ON
INSERT INTO templateType (pkId, type) VALUES (1, '文字信息')
INSERT INTO templateType (pkId, type) VALUES (2, '图片信息')
INSERT INTO templateType (pkId, type) VALUES (3, '链接')
INSERT INTO templateType (pkId, type) VALUES (4, '互动')
INSERT INTO templateType (pkId, type) VALUES (5, '功能')
SET IDENTITY_INSERT templateType OFF
GO

-- module types a column (bigClass.templateId) can have: code = the module's ./Module/{code}.ascx. The numbers the
-- code tests stay: 1 text news, 5 the board, 12 picture news, 43 media news, 22-37 as the restore's upgrade adds them.
SET IDENTITY_INSERT template ON
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (1, '文字信息', 'news', 1, 'news.htm', '文字信息')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (2, '图片链接', 'picLink', 3, 'picLink.htm', '图片链接')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (3, '文字链接', 'letterLink', 3, 'letterLink.htm', '文字链接')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (4, '资源下载', 'download', 5, 'download.htm', '资源下载')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (5, '公告栏', 'board', 1, 'board.htm', '公告栏')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (6, '信息摘要', 'newsSummary', 1, 'newsSummary.htm', '信息摘要')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (7, '人物介绍', 'people', 2, 'people.htm', '人物介绍')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (8, '点击排行', 'newsTop', 1, 'newsTop.htm', '点击排行')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (9, '信息搜索', 'search', 5, 'search.htm', '信息搜索')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (10, '专题', 'special', 1, 'special.htm', '专题')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (11, '用户登录', 'login', 5, 'login.htm', '用户登录')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (12, '图片信息', 'picnews', 2, 'picnews.htm', '图片信息')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (13, '图文导航', 'nav', 2, 'nav.htm', '图文导航')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (14, '投票', 'resear', 4, 'resear.htm', '投票')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (15, '广告', 'ad', 5, 'ad.htm', '广告')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (16, '嵌入页面', 'IncludePage', 5, 'includePage.htm', '嵌入页面')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (17, '百度搜索', 'baidu', 5, 'baidu.htm', '百度搜索')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (18, '问答', 'askAnswer', 4, 'askAnswer.htm', '问答')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (19, '信息列表(带摘要)', 'news1', 1, 'news1.htm', '信息列表(带摘要)')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (20, '相册', 'album', 2, 'album.htm', '相册')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (21, '栏目列表', 'ColumnList', 5, 'columnList.htm', '栏目列表')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (22, '主管单位信息共享', 'shareNews', 1, 'shareNews.htm', '主管单位信息共享')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (23, '滚动公告', 'scrollUpNews', 1, 'scrollUpNews.htm', '滚动公告')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (24, '图文滚动', 'scrollPicNews', 2, 'scrollPicNews.htm', '图文滚动')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (25, '图文翻动', 'scrollFlashNews', 2, 'scrollFlashNews.htm', '图文翻动')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (26, '图文介绍(上下排列)', 'PicNews1', 2, 'picNews1.htm', '图文介绍(上下排列)')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (27, '图文介绍(左右排列)', 'PicNews2', 2, 'picNews2.htm', '图文介绍(左右排列)')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (28, '最新新闻模板', 'LatestNews', 1, 'latestNews.htm', '最新新闻模板')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (29, '网上调查', 'WebResear', 4, 'webResear.htm', '网上调查')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (30, '管理员登录', 'AdminLogin', 5, 'adminLogin.htm', '管理员登录')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (31, '讨论', 'discuss', 4, 'discuss.htm', '讨论')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (32, '留言本', 'messageBoard', 4, 'messageBoard.htm', '留言本')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (33, '最新留言', 'latestMessage', 4, 'latestMessage.htm', '最新留言')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (34, '列表链接', 'listLink', 3, 'listLink.htm', '列表链接')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (35, '文字链接组', 'linkGroup', 3, 'linkGroup.htm', '文字链接组')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (36, '文字头条', 'bigNews', 1, 'bigNews.htm', '文字头条')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (37, '滚动图片链接', 'scrollPicLink', 3, 'scrollPicLink.htm', '滚动图片链接')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (38, '信息日历', 'newsCalendar', 5, 'newsCalendar.htm', '信息日历')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (39, '信息查询', 'infoSearch', 5, 'infoSearch.htm', '信息查询')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (40, '在线报名', 'SignUp', 4, 'signUp.htm', '在线报名')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (41, '最新投稿', 'latestContribute', 1, 'latestContribute.htm', '最新投稿')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (42, '投稿排行', 'contributeTop', 1, 'contributeTop.htm', '投稿排行')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (43, '视频信息', 'mediaNews', 2, 'mediaNews.htm', '视频信息')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (44, '投稿统计', 'contributeStat', 1, 'contributeStat.htm', '投稿统计')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (45, '发布排行', 'releaseTop', 1, 'releaseTop.htm', '发布排行')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (46, '文章统计', 'ArticleStatistics', 5, 'articleStatistics.htm', '文章统计')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (47, '访问统计', 'VisitorsSessions', 5, 'visitorsSessions.htm', '访问统计')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (48, '文件收集', 'CymeVo', 4, 'cymeVo.htm', '文件收集')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (49, '最新图片信息', 'LatestImageNews', 2, 'latestImageNews.htm', '最新图片信息')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (50, '图文翻动(二)', 'scrollFlashNews1', 2, 'scrollFlashNews1.htm', '图文翻动(二)')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (51, '图文翻动(三)', 'scrollFlashNews2', 2, 'scrollFlashNews2.htm', '图文翻动(三)')
INSERT INTO template (pkId, name, code, typeId, previewTemplate, remark) VALUES (52, '最新图文翻动', 'latestscrollFlashNews', 2, 'latestscrollFlashNews.htm', '最新图文翻动')
SET IDENTITY_INSERT template OFF
GO

-- what an editor may be given on a column of each module type (Alsaren/accredit): 否|是 with the values 0|1
INSERT INTO templatePrivilegeSet (templateId, privilegeName, nameRemark, showType, accreditRemark, accreditValue)
    SELECT pkId, 'canAdd', '新增', 'select', '否|是', '0|1' FROM template WHERE typeId IN (1, 2, 3)
INSERT INTO templatePrivilegeSet (templateId, privilegeName, nameRemark, showType, accreditRemark, accreditValue)
    SELECT pkId, 'canEdit', '修改', 'select', '否|是', '0|1' FROM template WHERE typeId IN (1, 2, 3)
INSERT INTO templatePrivilegeSet (templateId, privilegeName, nameRemark, showType, accreditRemark, accreditValue)
    SELECT pkId, 'canDelete', '删除', 'select', '否|是', '0|1' FROM template WHERE typeId IN (1, 2, 3)
INSERT INTO templatePrivilegeSet (templateId, privilegeName, nameRemark, showType, accreditRemark, accreditValue)
    SELECT pkId, 'canAuditNews', '审核', 'select', '否|是', '0|1' FROM template WHERE typeId IN (1, 2, 3, 4)
INSERT INTO templatePrivilegeSet (templateId, privilegeName, nameRemark, showType, accreditRemark, accreditValue)
    SELECT pkId, 'canSetTop', '置顶', 'select', '否|是', '0|1' FROM template WHERE typeId IN (1, 2)
INSERT INTO templatePrivilegeSet (templateId, privilegeName, nameRemark, showType, accreditRemark, accreditValue)
    SELECT pkId, 'canSetRecommand', '推荐', 'select', '否|是', '0|1' FROM template WHERE typeId IN (1, 2)
INSERT INTO templatePrivilegeSet (templateId, privilegeName, nameRemark, showType, accreditRemark, accreditValue)
    SELECT pkId, 'canAuditContribute', '投稿审核', 'select', '否|是', '0|1' FROM template WHERE code IN ('news', 'picnews')
GO

-- the site's own record: the admin pages only update it (UpDateUnitInfo); versionId is the version a new install is at
-- (the first the patch tool knows), which Alsaren/Backup/operate checks a backup package's version against
INSERT INTO unitInfo (siteName, siteUrl, unitName, unitAddress, Phone, mailName, mail, copyright, version, versionId)
    VALUES ('', 'http://127.0.0.1/', '', '', '', '', '', '', '', 'v7.0.0.16818')
GO

-- the first grade (every visitor's), department and user group (1 = the editor's own rights, ModuleAssign)
INSERT INTO grade (name) VALUES ('普通')
INSERT INTO department (name) VALUES ('默认部门')
INSERT INTO usersgroup (readInfoType, Auditing, topRight, recommandRight, allowLogin, explain, groupName) VALUES (0, 0, 0, 0, 1, '', '个人权限')
INSERT INTO special (name) VALUES ('无')
GO

-- the first administrator: user name admin, password admin, stored as User/login.aspx compares it (the MD5 hex of
-- HashPasswordForStoringInConfigFile); manageAll 4 is the super administrator, readInfoType 1 opens the system pages
INSERT INTO users (userName, fullName, password, question, answer, sex, born, QQ, email, intro, loginNum, tel, photo,
    examine, gradeId, departmentId, company, appear, networkTest, Auditing, manageAll, usersGroupId, readInfoType,
    topRight, recommandRight, isCalderoUser, isDel, pwdlevel)
    VALUES ('admin', '系统管理员', '21232F297A57A5A743894A0E4A801FC3', '', '', '', '', '', '', '', 0, '', '',
    1, 1, 1, '', 0, 0, 1, 4, 1, 1, 1, 1, 1, 0, 0)
GO

-- one layout of each kind the menu editor offers (layoutTemplateType 2 a channel page, 1 a column's more-page, 0 an
-- article page), each slot a DRATAVEL2005 button in order of itemName's codes, named by its code as the layout page
-- writes it (id QXNSY2005): 300 the channel's column slot (menu.itemId 1), 201 the column's own list, 102 the title,
-- 105 the source (the one block an article layout must hold), 110 the clicks and 201 the text of an article
INSERT INTO layoutTemplate (name, template, simple, itemNum, itemName, isArtDesign, layoutTemplateType, issystem, adminId, bgpic)
    SELECT TOP 1 '默认频道页', '<div><button class="DRATAVEL2005" id="QXNSY2005" name="300?itemid=1@width=760">栏目区</button></div>',
    '', 1, '300?itemid=1@width=760', 0, 2, 1, pkId, '' FROM users WHERE userName = 'admin' ORDER BY pkId
INSERT INTO layoutTemplate (name, template, simple, itemNum, itemName, isArtDesign, layoutTemplateType, issystem, adminId, bgpic)
    SELECT TOP 1 '默认更多页', '<div><button class="DRATAVEL2005" id="QXNSY2005" name="201?isArtDesign=0@width=760@artDesignTemplateId=0">'
    + '栏目</button></div>', '', 1, '201?isArtDesign=0@width=760@artDesignTemplateId=0', 0, 1, 1, pkId, ''
    FROM users WHERE userName = 'admin' ORDER BY pkId
INSERT INTO layoutTemplate (name, template, simple, itemNum, itemName, isArtDesign, layoutTemplateType, issystem, adminId, bgpic)
    SELECT TOP 1 '默认文章页', '<h1><button class="DRATAVEL2005" id="QXNSY2005" name="102?width=760">标题</button></h1>'
    + '<p><button class="DRATAVEL2005" id="QXNSY2005" name="105?width=760">来源</button>'
    + '<button class="DRATAVEL2005" id="QXNSY2005" name="110?width=760">点击</button></p>'
    + '<div><button class="DRATAVEL2005" id="QXNSY2005" name="201?width=760">正文</button></div>', '', 4,
    '102?width=760,105?width=760,110?width=760,201?width=760', 0, 0, 1, pkId, '' FROM users WHERE userName = 'admin' ORDER BY pkId
GO
-- auth: the settings groups the back office edits in place (Alsaren/manageSMTP, regUserInfo, ManageSSOProperty,
-- watermark update only the rows they find); the values are Common.Config's defaults
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('SMTP', 'smtphost', '', 1, 'SMTP服务器')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('SMTP', 'smtpname', '', 2, '帐号')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('SMTP', 'smtppwd', '', 3, '密码')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('SMTP', 'smtpadress', '', 4, '发件地址')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('SMTP', 'smtpfrom', '', 5, '发件人')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('RegUser', 'regprotocol', '', 1, '注册协议')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('RegUser', 'forbidloginexplain', '', 2, '禁止登录说明')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('RegUser', 'allowreg', '1', 3, '允许注册')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('RegUser', 'allowlogin', '1', 4, '允许登录')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('RegUser', 'examine', '0', 5, '注册审核')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('SSO', 'ssotype', '0', 1, '接口类型')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('SSO', 'serviceurl', '', 2, '服务地址')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('SSO', 'passporturl', '', 3, '通行证地址')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('SSO', 'memberurl', '', 4, '会员地址')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('SSO', 'officeurl', '', 5, '办公地址')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('SSO', 'serverid', '0', 6, '服务器编号')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('SSO', 'serverkey', '', 7, '服务器密钥')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('SSO', 'weburl', '', 8, '网站地址')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('SSO', 'root', '', 9, '根')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('SSO', 'control', '0', 10, '接入单点登录')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('SSO', 'passportsel', '0', 11, '从通行证登录')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('watermark', 'watermarkusemode', '0', 1, '使用水印')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('watermark', 'watermarkstat', '0', 2, '水印类型')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('watermark', 'watermarktext', '', 3, '水印文字')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('watermark', 'watermarkfont', '宋体', 4, '字体')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('watermark', 'watermarkfontsize', '12', 5, '字号')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('watermark', 'watermarkfontcolor', '#FFFFFF', 6, '颜色')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('watermark', 'watermarkshadowcolor', '#000000', 7, '阴影颜色')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('watermark', 'watermarkshadowsize', '1', 8, '阴影大小')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('watermark', 'watermarkpic', '', 9, '水印图片')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('watermark', 'watermarkplace', 'RB', 10, '位置')
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('watermark', 'watermarkclarity', '10', 11, '透明度')
GO

-- site structure (struct): menu pages may be written as static pages (Config.IsStatic 1: Alsaren/manageStaticPage
-- shows its create button; 2 would also link articles to their static pages)
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('static', 'IsStatic', '1', 1, '')
GO

-- content: a Q&A column's moderator audits the follow-up questions too (manageaskAnswer's 追问审核 list,
-- InitControl.InitSetMessageAuditDropDownList)
INSERT INTO templatePrivilegeSet (templateId, privilegeName, nameRemark, showType, accreditRemark, accreditValue)
    SELECT pkId, 'canAuditReply', '追问审核', 'select', '否|是', '0|1' FROM template WHERE code = 'askAnswer'
GO

-- talk: the SMS gateway that SmSSend sends verification codes through (Sid 1): on this machine (the gateway stand-in,
-- stubs/SmsGateway, at port 15002); its account is the gateway's, set here by the administrator; five codes a day
INSERT INTO SMSServer (ServerName, ServerPwd, UpHost, UpPort, DownHost, DownPort, SendNumber) VALUES ('', '', '127.0.0.1', 15002, '127.0.0.1', 15002, 5)
GO
-- forms: the fields an editor can put on a sign-up form (User/SelectSignUpField); IsSystem 1 are the usual ones
INSERT INTO SignUpField (Name, Type, Size, ShowName, ShowType, ShowValue, ShowComments, AllowNull, IsSystem, IsOnly) VALUES ('RealName', 'varchar', 50, '姓名', '单行文本框', '', '', 0, 1, 0)
INSERT INTO SignUpField (Name, Type, Size, ShowName, ShowType, ShowValue, ShowComments, AllowNull, IsSystem, IsOnly) VALUES ('IdCard', 'varchar', 18, '身份证号', '单行文本框', '', '', 0, 1, 1)
INSERT INTO SignUpField (Name, Type, Size, ShowName, ShowType, ShowValue, ShowComments, AllowNull, IsSystem, IsOnly) VALUES ('Sex', 'varchar', 10, '性别', '下拉框', '男|女', '', 1, 1, 0)
INSERT INTO SignUpField (Name, Type, Size, ShowName, ShowType, ShowValue, ShowComments, AllowNull, IsSystem, IsOnly) VALUES ('BirthDate', 'datetime', 8, '出生日期', '单行文本框', '', '', 1, 1, 0)
INSERT INTO SignUpField (Name, Type, Size, ShowName, ShowType, ShowValue, ShowComments, AllowNull, IsSystem, IsOnly) VALUES ('Phone', 'varchar', 50, '电话', '单行文本框', '', '', 1, 1, 0)
INSERT INTO SignUpField (Name, Type, Size, ShowName, ShowType, ShowValue, ShowComments, AllowNull, IsSystem, IsOnly) VALUES ('Email', 'varchar', 100, '电子邮件', '单行文本框', '', '', 1, 1, 0)
INSERT INTO SignUpField (Name, Type, Size, ShowName, ShowType, ShowValue, ShowComments, AllowNull, IsSystem, IsOnly) VALUES ('Remark', 'varchar', 1000, '备注', '多行文本框', '', '', 1, 1, 0)
INSERT INTO SignUpField (Name, Type, Size, ShowName, ShowType, ShowValue, ShowComments, AllowNull, IsSystem, IsOnly) VALUES ('Photo', 'varchar', 200, '照片', '图片上传', '', '', 1, 1, 0)
INSERT INTO SignUpField (Name, Type, Size, ShowName, ShowType, ShowValue, ShowComments, AllowNull, IsSystem, IsOnly) VALUES ('Attachment', 'varchar', 200, '附件', '附件上传', '', '', 1, 1, 0)
GO

-- forms: the page of an information query's results (newsinfo.aspx?template=infosearch), layout template 136, which
-- Module/infoSearch always names (MoreInfo.aspx); its 201 slot is Module/infoSearchResult
SET IDENTITY_INSERT layoutTemplate ON
INSERT INTO layoutTemplate (pkId, name, template, simple, itemNum, itemName, isArtDesign, layoutTemplateType, issystem, adminId, bgpic)
    SELECT TOP 1 136, '信息查询结果页', '<div><button class="DRATAVEL2005">查询结果</button></div>', '', 1, '201?width=760',
    0, 0, 1, pkId, '' FROM users WHERE userName = 'admin' ORDER BY pkId
SET IDENTITY_INSERT layoutTemplate OFF
GO

-- front: the address of the supervising unit's shared-news web service (Common.Config.shareNewsUrlAddress, read by
-- Module/shareNews and moreInfo.aspx?template=sharenews): on this machine, the stand-in stubs/ShareNews
INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES ('shareNews', 'shareNewsUrlAddress', 'http://127.0.0.1:18097/Service/shareNews.asmx', 1, '共享新闻服务地址')
GO
-- site structure (struct): the site's basic properties (Config.configSiteBasicProperty reads the first row by column
-- name); shareNewsUrl is the main site whose shared backup packages Alsaren/backup.aspx lists: on this machine, the
-- stand-in stubs/ShareBackup
INSERT INTO siteBasicProperty (shareNewsUrl) VALUES ('http://127.0.0.1:18098')
GO
