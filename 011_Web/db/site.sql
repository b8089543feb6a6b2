-- The site's database (ApplicationConfiguration.Dsn, appSettings connectionString): tables and stored procedures,
-- in plain T-SQL that SQL Server runs as well as the stand-in in stubs/SqlServer. Batches are separated by GO.
-- Column order is part of the contract: 002_DataAccess binds several tables by position (row[n]).
-- So far: what the site's start (Global.asax.cs) and the editor's login (User/login.aspx.cs) touch.

CREATE TABLE sitePara (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ptype nvarchar(20) NULL,
    pcode nvarchar(20) NULL,
    pvalue nvarchar(50) NULL,
    pseq int NULL,
    pnote nvarchar(50) NULL
)
GO

CREATE TABLE AspProperty (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    url varchar(100) NULL,
    space int NULL,
    usedImagesSpace float NULL,
    usedBackupSpace float NULL,
    usedSpace float NULL,
    buildByAsp varchar(200) NULL
)
GO

-- visits per day, counted by UpDateStat (ModifyData.stat, at each new session)
CREATE TABLE Stat (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    statDate datetime NOT NULL,
    dayCount int NOT NULL DEFAULT (0)
)
GO

-- columns 32 to 34 are not bound by ModifyData.users; their place keeps pwdlevel at 35
CREATE TABLE users (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    userName varchar(100) NULL,
    fullName varchar(100) NULL,
    password varchar(100) NULL,
    question varchar(100) NULL,
    answer varchar(100) NULL,
    sex varchar(10) NULL,
    born varchar(100) NULL,
    QQ varchar(100) NULL,
    email varchar(100) NULL,
    intro varchar(100) NULL,
    loginIp varchar(100) NULL,
    loginNum int NULL DEFAULT (0),
    loginTime datetime NULL,
    logIp varchar(100) NULL,
    logTime datetime NULL,
    tel varchar(100) NULL,
    photo varchar(100) NULL,
    examine int NULL DEFAULT (1),
    gradeId int NULL DEFAULT (1),
    departmentId int NULL DEFAULT (0),
    company varchar(100) NULL,
    appear int NULL DEFAULT (0),
    networkTest int NULL DEFAULT (0),
    Auditing int NULL DEFAULT (0),
    manageAll int NULL DEFAULT (0),
    usersGroupId int NULL DEFAULT (1),
    readInfoType int NULL DEFAULT (0),
    topRight int NULL DEFAULT (0),
    recommandRight int NULL DEFAULT (0),
    isCalderoUser int NULL DEFAULT (0),
    isDel int NULL DEFAULT (0),
    column32 varchar(100) NULL,
    column33 varchar(100) NULL,
    column34 varchar(100) NULL,
    pwdlevel int NULL DEFAULT (0)
)
GO

CREATE TABLE grade (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name varchar(100) NULL
)
GO

CREATE TABLE mode (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name varchar(100) NULL
)
GO

CREATE TABLE template (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name varchar(100) NULL,
    code varchar(100) NULL,
    typeId int NULL,
    previewTemplate varchar(100) NULL,
    remark varchar(100) NULL
)
GO

CREATE TABLE bigClass (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name varchar(100) NULL,
    remark varchar(100) NULL,
    templateId int NULL,
    adminId int NULL,
    updateTime datetime NULL,
    isSystemItem int NULL DEFAULT (0),
    cssName varchar(100) NULL,
    morePageSize int NULL
)
GO

CREATE TABLE menu (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    parentId int NULL DEFAULT (0),
    name varchar(100) NULL,
    remark varchar(100) NULL,
    ordering int NULL,
    address varchar(100) NULL,
    bigClassId int NULL,
    modeId int NULL,
    gradeId int NULL,
    gate int NULL,
    recorderNum int NULL,
    menuPic varchar(100) NULL,
    itemId varchar(100) NULL,
    layoutTemplateId int NULL,
    adminId int NULL,
    displayRoot int NULL,
    userIntercept int NULL,
    interceptNums int NULL,
    columnNum int NULL,
    artDesignTemplateId int NULL,
    contributeSortType int NULL,
    navigate int NULL,
    newsTemplateId int NULL,
    width int NULL,
    height int NULL,
    isStatic int NULL DEFAULT (0),
    staticUrl varchar(100) NULL,
    staticTime datetime NULL,
    deslength int NULL
)
GO

-- rights of one editor (usersGroupId 1) or of a group, per menu: privilegeSet is "name=value|name=value"; the menu is
-- column 2, which ModifyData.moduleAssign/groupAssign send as @moduleId from the row accredit/groupAccredit fill by name
CREATE TABLE ModuleAssign (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    usersId int NULL,
    menuId int NULL,
    privilegeSet varchar(1000) NULL,
    moduleId int NULL
)
GO

CREATE TABLE GroupAssign (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    groupId int NULL,
    menuId int NULL,
    privilegeSet varchar(1000) NULL,
    moduleId int NULL
)
GO

CREATE TABLE ad (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    title varchar(100) NULL,
    url varchar(100) NULL,
    showUrl varchar(100) NULL,
    type int NULL,
    width int NULL,
    height int NULL,
    speed int NULL,
    dating int NULL,
    timing int NULL,
    righter int NULL,
    toper int NULL,
    insertNews int NULL,
    ordering int NULL,
    click int NULL,
    passed int NULL,
    gate int NULL,
    gradeId int NULL,
    MenuId int NULL,
    bigClassId int NULL,
    updateTime datetime NULL,
    updateIp varchar(100) NULL,
    isTop int NULL,
    userId int NULL,
    showClose int NULL
)
GO

CREATE TABLE Admin (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    adminName varchar(100) NULL,
    fullName varchar(100) NULL,
    password varchar(100) NULL,
    allowAllAssign int NULL,
    allowEditOthersAdmin int NULL,
    isEqualAdmin int NULL,
    allowLogin int NULL,
    isCalderoAdmin int NULL
)
GO

CREATE TABLE AdminAssign (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    adminId int NULL,
    menuId int NULL
)
GO

CREATE TABLE album (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    albumname varchar(100) NULL,
    imageName varchar(100) NULL,
    bigClassId int NULL,
    menuId int NULL,
    itemType int NULL,
    specialId int NULL,
    departmentId int NULL,
    gate int NULL,
    gradeId int NULL,
    isTop int NULL,
    Priority int NULL,
    updateTime datetime NULL
)
GO

-- answers of the web survey (WebResearAnswer procedures)
CREATE TABLE answer (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    questionId int NULL,
    optionsId int NULL,
    userId int NULL,
    IP varchar(20) NULL,
    Date datetime NULL,
    Message text NULL,
    userName varchar(100) NULL
)
GO

CREATE TABLE ArtDesign (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name varchar(2000) NULL,
    leftTopFrontImageVar varchar(100) NULL,
    leftMiddleFrontImageVar varchar(100) NULL,
    leftMiddleBackImageVar varchar(100) NULL,
    leftVert varchar(100) NULL,
    leftMiddleFrontWidth varchar(100) NULL,
    leftMiddleFrontHeight varchar(100) NULL,
    leftMiddleFrontLink varchar(100) NULL,
    leftBottomFrontImageVar varchar(100) NULL,
    centerTopFrontImageVar varchar(100) NULL,
    centerTopBackImageVar varchar(100) NULL,
    centerTopFrontWidth varchar(100) NULL,
    centerTopFrontHeight varchar(100) NULL,
    centerTopFrontLink varchar(100) NULL,
    centerMiddleBackImageVar varchar(100) NULL,
    itemImageVar varchar(100) NULL,
    centerBottomBackImageVar varchar(100) NULL,
    rightTopFrontImageVar varchar(100) NULL,
    rightMiddleFrontImageVar varchar(100) NULL,
    rightMiddleBackImageVar varchar(100) NULL,
    rightVert varchar(100) NULL,
    rightMiddleFrontWidth varchar(100) NULL,
    rightMiddleFrontHeight varchar(100) NULL,
    rightMiddleFrontLink varchar(100) NULL,
    rightBottomFrontImageVar varchar(100) NULL,
    fontPosition varchar(100) NULL,
    color varchar(100) NULL,
    size varchar(100) NULL,
    space varchar(100) NULL,
    font varchar(100) NULL,
    bold varchar(100) NULL,
    italic varchar(100) NULL,
    topColor varchar(100) NULL,
    middleColor varchar(100) NULL,
    bottomColor varchar(100) NULL,
    border varchar(100) NULL,
    cellPad varchar(100) NULL,
    cellSpace varchar(100) NULL,
    brdrColor varchar(100) NULL,
    centerBottomFrontImageVar varchar(100) NULL,
    menuId int NULL,
    centerTopBackHeight varchar(100) NULL,
    middleTableBorderColor varchar(100) NULL,
    middleTableBorderShow varchar(100) NULL,
    releaseDateVar int NULL,
    releaseDepartmentVar int NULL,
    click int NULL,
    newImageVar varchar(100) NULL,
    topImageVar varchar(100) NULL,
    showTopMoreInfo int NULL,
    topMoreInfoImageVar varchar(100) NULL,
    showBottomMoreInfo int NULL,
    bottomMoreInfoImageVar varchar(100) NULL,
    hotImageVar varchar(100) NULL
)
GO

CREATE TABLE artDesigntemplate (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name varchar(2000) NULL,
    leftTopFrontImageVar varchar(100) NULL,
    leftMiddleFrontImageVar varchar(100) NULL,
    leftMiddleBackImageVar varchar(100) NULL,
    leftVert varchar(100) NULL,
    leftMiddleFrontWidth varchar(100) NULL,
    leftMiddleFrontHeight varchar(100) NULL,
    leftMiddleFrontLink varchar(100) NULL,
    leftBottomFrontImageVar varchar(100) NULL,
    centerTopFrontImageVar varchar(100) NULL,
    centerTopBackImageVar varchar(100) NULL,
    centerTopFrontWidth varchar(100) NULL,
    centerTopFrontHeight varchar(100) NULL,
    centerTopFrontLink varchar(100) NULL,
    centerMiddleBackImageVar varchar(100) NULL,
    itemImageVar varchar(100) NULL,
    centerBottomBackImageVar varchar(100) NULL,
    rightTopFrontImageVar varchar(100) NULL,
    rightMiddleFrontImageVar varchar(100) NULL,
    rightMiddleBackImageVar varchar(100) NULL,
    rightVert varchar(100) NULL,
    rightMiddleFrontWidth varchar(100) NULL,
    rightMiddleFrontHeight varchar(100) NULL,
    rightMiddleFrontLink varchar(100) NULL,
    rightBottomFrontImageVar varchar(100) NULL,
    fontPosition varchar(100) NULL,
    color varchar(100) NULL,
    size varchar(100) NULL,
    space varchar(100) NULL,
    font varchar(100) NULL,
    bold varchar(100) NULL,
    italic varchar(100) NULL,
    topColor varchar(100) NULL,
    middleColor varchar(100) NULL,
    bottomColor varchar(100) NULL,
    border varchar(100) NULL,
    cellPad varchar(100) NULL,
    cellSpace varchar(100) NULL,
    brdrColor varchar(100) NULL,
    centerBottomFrontImageVar varchar(100) NULL,
    centerTopBackHeight varchar(100) NULL,
    middleTableBorderColor varchar(100) NULL,
    middleTableBorderShow varchar(100) NULL,
    releaseDateVar int NULL,
    releaseDepartmentVar int NULL,
    click int NULL,
    newImageVar varchar(100) NULL,
    topImageVar varchar(100) NULL,
    showTopMoreInfo int NULL,
    topMoreInfoImageVar varchar(100) NULL,
    showBottomMoreInfo int NULL,
    bottomMoreInfoImageVar varchar(100) NULL,
    hotImageVar varchar(100) NULL,
    zdyName varchar(4000) NULL,
    artCode varchar(100) NULL,
    artStyle varchar(4000) NULL,
    artState int NULL,
    isSystem int NULL
)
GO

-- BackupInfo of the site (ModifyData.BackupInfo binds it by position)
CREATE TABLE BackupInfo (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name varchar(100) NULL,
    zipName varchar(100) NULL,
    updateTime datetime NULL,
    isSystem int NULL,
    remark varchar(1000) NULL,
    type int NULL
)
GO

CREATE TABLE banner (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name varchar(100) NULL,
    explain varchar(100) NULL,
    material varchar(100) NULL,
    background varchar(100) NULL,
    url varchar(100) NULL,
    notInRandom int NULL,
    grouping int NULL,
    isSystem int NULL,
    adminId int NULL
)
GO

CREATE TABLE BigClassAssociation (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    menuId int NULL,
    bigClassId int NULL,
    thisBigClassId int NULL
)
GO

CREATE TABLE bigClassDesign (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    menuId int NULL,
    cssname varchar(100) NULL,
    isFlag int NULL,
    imageFlag varchar(100) NULL,
    isNew int NULL,
    imageNew varchar(100) NULL,
    isHot int NULL,
    imageHot varchar(100) NULL,
    isTop int NULL,
    imageTop varchar(100) NULL,
    isMore int NULL,
    imageMore varchar(100) NULL,
    isDept int NULL,
    isClick int NULL,
    isTime int NULL
)
GO

CREATE TABLE board (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name varchar(500) NULL,
    boardContent ntext NULL,
    bigClassId int NULL,
    ordering int NULL,
    IsTop int NULL,
    showDay int NULL,
    gate int NULL,
    gradeId int NULL,
    userId int NULL,
    updateIp varchar(100) NULL,
    updateTime datetime NULL,
    passed int NULL,
    isDuplicated int NULL,
    duplicateFrom varchar(100) NULL,
    duplicatedPkId int NULL
)
GO

CREATE TABLE contribute (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    intactTitle varchar(100) NULL,
    author varchar(100) NULL,
    AuthorMail varchar(100) NULL,
    CopyFrom varchar(100) NULL,
    copyFromLink varchar(100) NULL,
    about varchar(100) NULL,
    pageType int NULL,
    autoPageCharNum int NULL,
    content ntext NULL,
    descript varchar(1000) NULL,
    imageName varchar(100) NULL,
    contributeId int NULL,
    MenuId int NULL,
    bigClassId int NULL,
    userId int NULL,
    state int NULL,
    auditRemark text NULL,
    newsId int NULL,
    updateTime datetime NULL,
    updateIp varchar(100) NULL
)
GO

CREATE TABLE contributeClass (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    contributeClassId int NULL,
    bigClassId int NULL
)
GO

CREATE TABLE ContributePostil (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    title varchar(250) NULL,
    content text NULL,
    isSystem int NULL
)
GO

CREATE TABLE department (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name varchar(100) NULL
)
GO

-- public-information articles (Customize/welvilia): classid is text, tested with ISNUMERIC
CREATE TABLE dgxxgk (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    classid varchar(50) NULL,
    classname varchar(100) NULL,
    intactTitle varchar(500) NULL,
    listTitle varchar(1000) NULL,
    updateTime datetime NULL
)
GO

-- discussion settings of one news item (discussid = news.pkId)
CREATE TABLE discussProperty (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    discussid int NULL,
    mustLogin int NULL,
    mustCheckPass int NULL
)
GO

-- ModifyData.DownloadFile binds columns 0, 1, 2, 6, 7, 11, 12, 14, 15, 16; the others are not bound
CREATE TABLE DownloadFile (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    DownloadSpecialId int NULL,
    FileSize int NULL,
    column3 varchar(100) NULL,
    column4 varchar(100) NULL,
    column5 varchar(100) NULL,
    FileName varchar(1000) NULL,
    FilePath varchar(1000) NULL,
    column8 varchar(100) NULL,
    column9 varchar(100) NULL,
    column10 varchar(100) NULL,
    createtime datetime NULL,
    updatetime datetime NULL,
    column13 varchar(100) NULL,
    Grade varchar(100) NULL,
    Subject varchar(100) NULL,
    AutoType varchar(100) NULL,
    click int NULL DEFAULT (0)
)
GO

-- FILE is a keyword of T-SQL: the name goes in brackets
CREATE TABLE [File] (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    fileName varchar(1000) NULL,
    TableName varchar(100) NULL,
    Id int NULL
)
GO

CREATE TABLE includePage (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    pageUrl varchar(255) NULL,
    height int NULL,
    iframeborder int NULL,
    iframescroll int NULL,
    MenuId int NULL,
    bigClassId int NULL,
    gate int NULL,
    gradeId int NULL,
    passed int NULL,
    isTop int NULL,
    userId int NULL,
    updateTime datetime NULL,
    updateIp varchar(100) NULL
)
GO

CREATE TABLE InfoSearch (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    MenuID int NULL,
    BigClassID int NULL,
    Condition varchar(1500) NULL,
    WhereCondition varchar(1500) NULL,
    fieldList varchar(2000) NULL,
    Result varchar(2000) NULL,
    tableName varchar(255) NULL,
    Memo ntext NULL,
    newsId int NULL
)
GO

CREATE TABLE layoutTemplate (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name varchar(100) NULL,
    template text NULL,
    simple text NULL,
    itemNum int NULL,
    itemName varchar(8000) NULL,
    isArtDesign int NULL,
    layoutTemplateType int NULL,
    issystem int NULL,
    adminId int NULL,
    bgpic varchar(100) NULL
)
GO

CREATE TABLE librariesTemplate (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name varchar(100) NULL,
    library text NULL,
    adminId int NULL
)
GO

CREATE TABLE link (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name varchar(100) NULL,
    url varchar(255) NULL,
    pic varchar(100) NULL,
    IsPicLink int NULL,
    width int NULL,
    height int NULL,
    ordering int NULL,
    Priority int NULL,
    MenuId int NULL,
    bigClassId int NULL,
    gate int NULL,
    gradeId int NULL,
    passed int NULL,
    isTop int NULL,
    userId int NULL,
    updateTime datetime NULL,
    updateIp varchar(100) NULL
)
GO

-- links of one link group (groupId = linkGroup.pkId)
CREATE TABLE linkGang (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name varchar(100) NULL,
    url varchar(255) NULL,
    pic varchar(100) NULL,
    IsPicLink int NULL,
    width int NULL,
    height int NULL,
    ordering int NULL,
    priority int NULL,
    MenuId int NULL,
    groupId int NULL,
    gate int NULL,
    gradeId int NULL,
    passed int NULL,
    isTop int NULL,
    userId int NULL,
    updateTime datetime NULL,
    updateIp varchar(100) NULL
)
GO

CREATE TABLE linkGroup (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name varchar(100) NULL,
    MenuId int NULL,
    bigClassId int NULL,
    gate int NULL,
    gradeId int NULL,
    isShow int NULL,
    ordering int NULL,
    priority int NULL,
    userId int NULL,
    updateTime datetime NULL,
    updateIp varchar(100) NULL
)
GO

CREATE TABLE MenuSet (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name varchar(100) NULL,
    bgPic varchar(100) NULL,
    backGroundPic varchar(100) NULL,
    width int NULL,
    effect varchar(100) NULL,
    BackgroundColor varchar(100) NULL,
    SelectedColor varchar(100) NULL,
    OuterHighlightColor varchar(100) NULL,
    InnerShadowColor varchar(100) NULL,
    InnerHighlightColor varchar(100) NULL,
    OuterShadowColor varchar(100) NULL,
    SelectedTextColor varchar(100) NULL,
    fontSize varchar(100) NULL,
    fontColor varchar(100) NULL,
    direction varchar(100) NULL,
    menuDirection varchar(100) NULL,
    itemBgPic varchar(100) NULL,
    itemIconWidth int NULL,
    itemIconHeight int NULL,
    itemIconRightWidth int NULL,
    PaddingLeft int NULL,
    DividerHeight int NULL,
    DividerColor varchar(100) NULL,
    DividerImageAlignment varchar(100) NULL,
    MenuShow int NULL,
    adminId int NULL,
    isSystem int NULL,
    rowNum int NULL,
    fontWeight varchar(100) NULL,
    subMenuFontSize varchar(100) NULL,
    menulist text NULL
)
GO

CREATE TABLE messageBoard (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    title varchar(100) NULL,
    checked int NULL,
    author varchar(100) NULL,
    tel varchar(100) NULL,
    isSecrecy int NULL,
    email varchar(100) NULL,
    sex varchar(10) NULL,
    homePage varchar(100) NULL,
    Content ntext NULL,
    reContent ntext NULL,
    userId int NULL,
    updateTime datetime NULL,
    updateIp varchar(100) NULL,
    click int NULL,
    isTop int NULL,
    MenuId int NULL,
    gradeId int NULL,
    bigClassId int NULL,
    gate int NULL,
    username varchar(100) NULL,
    password varchar(50) NULL,
    retime datetime NULL,
    redept varchar(100) NULL,
    reAudit int NULL
)
GO

-- the message board's settings: one row (the restore's upgrade writes pkId 1)
CREATE TABLE messageboardproperty (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    allowAnonymityAppear int NULL,
    isAllowAnonymityAppearSecrecy int NULL,
    isAnonymityAuditing int NULL,
    isRegisterAuditing int NULL,
    isShowIp int NULL,
    suspendUseMessageBoard int NULL,
    isShowRespondFlag int NULL,
    showParticularListWidth int NULL
)
GO

-- message-board items forwarded to an editor (ForwardToUserName = users.userName)
CREATE TABLE messageForward (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    messageId int NULL,
    ForwardToUserName nvarchar(50) NULL,
    Status int NULL
)
GO

-- the article's text is in newsContent (newsid = news.pkId); column order as NewsByPkId lists them
CREATE TABLE news (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    specialId int NULL,
    gradeId int NULL,
    gate int NULL,
    departmentId int NULL,
    listTitle varchar(1000) NULL,
    intactTitle varchar(500) NULL,
    subheading varchar(500) NULL,
    isRecommand int NULL,
    isTop int NULL,
    useListTitle int NULL,
    showReviewLink int NULL,
    Author varchar(100) NULL,
    AuthorMail varchar(100) NULL,
    CopyFrom varchar(100) NULL,
    copyFromLink varchar(100) NULL,
    about varchar(100) NULL,
    pageType int NULL,
    autoPageCharNum int NULL,
    readPoint int NULL,
    itemType int NULL,
    descript varchar(1000) NULL,
    usersId int NULL,
    editor varchar(100) NULL,
    click int NULL,
    updateTime datetime NULL,
    passed int NULL,
    isReview int NULL,
    isImageNews int NULL,
    imageName varchar(100) NULL,
    MenuId int NULL,
    bigClassId int NULL,
    width int NULL,
    height int NULL,
    updateIp varchar(100) NULL,
    useSubHeading int NULL,
    isDuplicated int NULL,
    duplicateFrom varchar(100) NULL,
    duplicatedPkId int NULL,
    validDays int NULL,
    mediaAutostart int NULL,
    AuditUserID int NULL,
    Priority int NULL,
    isStatic int NULL,
    staticUrl varchar(100) NULL,
    staticTime datetime NULL,
    albumId int NULL
)
GO

CREATE TABLE newsContent (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    newsid int NULL,
    content ntext NULL
)
GO

CREATE TABLE OperationLog (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    operation varchar(255) NULL,
    operationUserName varchar(100) NULL,
    operationIp varchar(100) NULL,
    operationTime datetime NULL,
    remark text NULL,
    type int NULL,
    operationResult varchar(100) NULL
)
GO

-- options of one survey question (WebResearOptions procedures)
CREATE TABLE options (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    questionId int NULL,
    IsTextBox int NULL,
    optionsName varchar(1000) NULL,
    counter int NULL,
    isPic int NULL,
    txtName varchar(1000) NULL
)
GO

CREATE TABLE people (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    introduceType int NULL,
    name varchar(100) NULL,
    sex varchar(10) NULL,
    department varchar(100) NULL,
    pic varchar(100) NULL,
    introduce ntext NULL,
    honorType varchar(100) NULL,
    honorGrade varchar(100) NULL,
    ordering int NULL,
    userId int NULL,
    updateTime datetime NULL,
    updateIp varchar(100) NULL,
    isTop int NULL,
    passed int NULL,
    gradeId int NULL,
    menuId int NULL,
    bigClassId int NULL,
    width int NULL,
    height int NULL,
    gate int NULL
)
GO

CREATE TABLE popWindow (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    title varchar(100) NULL,
    content ntext NULL,
    ordering int NULL,
    popDay int NULL,
    passed int NULL,
    popLocation varchar(100) NULL,
    width int NULL,
    height int NULL,
    gradeId int NULL,
    gate int NULL,
    userId int NULL,
    updateTime datetime NULL,
    updateIp varchar(100) NULL,
    isTop int NULL
)
GO

CREATE TABLE pushnews (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    type varchar(10) NULL,
    newsid int NULL,
    auther varchar(100) NULL,
    intactTitle varchar(100) NULL,
    content ntext NULL,
    descript varchar(1000) NULL,
    imageUrl varchar(100) NULL,
    Url varchar(100) NULL,
    isCover int NULL,
    pushTime datetime NULL,
    state varchar(200) NULL
)
GO

-- questions of one survey (WebResear procedures)
CREATE TABLE question (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    questionnaireSpecialId int NULL,
    questionName varchar(1000) NULL,
    NotNull int NULL,
    optionsType int NULL,
    optionsCount int NULL
)
GO

-- one web survey (WebResearList procedures)
CREATE TABLE questionnaireSpecial (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    bigClassId int NULL,
    questionnaireSpecialName varchar(1000) NULL,
    validDays int NULL,
    gate int NULL,
    gradeId int NULL,
    IsAnonymity int NULL,
    restrictObject int NULL,
    restrictMode int NULL,
    restrictTime int NULL,
    IsVerify int NULL,
    generateDate datetime NULL,
    IsShow int NULL,
    IsShowNumber int NULL,
    ItemType int NULL
)
GO

CREATE TABLE RegServiceList (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    serviceId int NULL,
    regServiceCode varchar(250) NULL,
    isAllowService int NULL,
    regTime datetime NULL,
    auditTime datetime NULL
)
GO

CREATE TABLE resear (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    title varchar(100) NULL,
    name varchar(100) NULL,
    counter int NULL,
    bigClassId int NULL,
    menuId int NULL
)
GO

CREATE TABLE review (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    newsId int NULL,
    name varchar(100) NULL,
    content ntext NULL,
    title varchar(100) NULL,
    updateTime datetime NULL,
    ipAddress varchar(100) NULL,
    gradeId int NULL,
    passed int NULL,
    userPhoto nvarchar(100) NULL
)
GO

CREATE TABLE SearchOptions (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    bigClassId int NULL,
    OptionsName varchar(3500) NULL,
    OptionsValue varchar(3500) NULL
)
GO

CREATE TABLE ServiceClass (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    bigClassId int NULL,
    RegServiceListId int NULL
)
GO

CREATE TABLE SignUpBuildField (
    PkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TableName varchar(100) NULL,
    Name varchar(50) NULL,
    Type varchar(50) NULL,
    Size int NULL,
    ShowName varchar(500) NULL,
    ShowType varchar(250) NULL,
    ShowValue varchar(1024) NULL,
    ShowComments varchar(1024) NULL,
    AllowNull int NULL,
    IsSystem int NULL,
    IsOnly int NULL,
    IsAddMark int NULL,
    AddMarkField varchar(50) NULL
)
GO

CREATE TABLE SignUpField (
    PkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Name varchar(50) NULL,
    Type varchar(50) NULL,
    Size int NULL,
    ShowName varchar(500) NULL,
    ShowType varchar(250) NULL,
    ShowValue varchar(1024) NULL,
    ShowComments varchar(1024) NULL,
    AllowNull int NULL,
    IsSystem int NULL,
    IsOnly int NULL
)
GO

CREATE TABLE SignUpRelation (
    PkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    BigClassId int NULL,
    TableName varchar(100) NULL
)
GO

CREATE TABLE SiteContribute (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    intactTitle varchar(100) NULL,
    author varchar(100) NULL,
    AuthorMail varchar(100) NULL,
    CopyFrom varchar(100) NULL,
    copyFromLink varchar(100) NULL,
    about varchar(100) NULL,
    pageType int NULL,
    autoPageCharNum int NULL,
    content ntext NULL,
    updateTime datetime NULL,
    state int NULL,
    bigClassId int NULL,
    updateIp varchar(100) NULL,
    auditRemark text NULL,
    userName varchar(100) NULL,
    newsId int NULL,
    originalNewsId int NULL
)
GO

CREATE TABLE SiteContributeClass (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    bigClassId int NULL
)
GO

-- data interfaces (API/siteDataEX.cs): the SQL text run for one code, with its parameters "name,type|..."
CREATE TABLE siteDataex (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    mcode varchar(100) NULL,
    sql nvarchar(max) NULL,
    parameter varchar(1000) NULL
)
GO

-- verification codes sent by SMS (SmSSend.aspx); ModifyData.SMSRecord binds it by position, Sid first
CREATE TABLE SMSRecord (
    Sid int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    SPhone varchar(50) NULL,
    SCode varchar(50) NULL,
    STime datetime NULL
)
GO

CREATE TABLE special (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name varchar(100) NULL
)
GO

CREATE TABLE templateType (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    type varchar(100) NULL
)
GO

CREATE TABLE TodayInHistory (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    specialId int NULL,
    gradeId int NULL,
    gate int NULL,
    departmentId int NULL,
    listTitle varchar(1000) NULL,
    intactTitle varchar(500) NULL,
    subheading varchar(500) NULL,
    isRecommand int NULL,
    isTop int NULL,
    useListTitle int NULL,
    showReviewLink int NULL,
    Author varchar(100) NULL,
    AuthorMail varchar(100) NULL,
    CopyFrom varchar(100) NULL,
    copyFromLink varchar(100) NULL,
    about varchar(100) NULL,
    pageType int NULL,
    autoPageCharNum int NULL,
    readPoint int NULL,
    itemType int NULL,
    content ntext NULL,
    descript varchar(1000) NULL,
    usersId int NULL,
    editor varchar(100) NULL,
    click int NULL,
    updateTime datetime NULL,
    passed int NULL,
    isReview int NULL,
    isImageNews int NULL,
    imageName varchar(100) NULL,
    MenuId int NULL,
    bigClassId int NULL,
    width int NULL,
    height int NULL,
    updateIp varchar(100) NULL,
    useSubHeading int NULL,
    isDuplicated int NULL,
    duplicateFrom varchar(100) NULL,
    duplicatedPkId int NULL,
    happenDate datetime NULL,
    happenType int NULL
)
GO

CREATE TABLE usersgroup (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    readInfoType int NULL,
    Auditing int NULL,
    topRight int NULL,
    recommandRight int NULL,
    allowLogin int NULL,
    explain varchar(100) NULL,
    groupName varchar(100) NULL
)
GO

-- the data version of this database (006 Patch reads and writes it)
CREATE TABLE version (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    versionId varchar(100) NULL
)
GO

-- the addresses that voted in one survey (WebResearAnswerIP procedures)
CREATE TABLE answerIP (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    questionnaireSpecialId int NULL,
    IP varchar(20) NULL,
    date datetime NULL
)
GO

-- the privileges an editor can be given on a column of one module type (TemplatePrivilegeSet.cs):
-- showType "select" offers accreditRemark's texts with accreditValue's values ("|"-separated)
CREATE TABLE templatePrivilegeSet (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    templateId int NULL,
    privilegeName varchar(100) NULL,
    nameRemark varchar(100) NULL,
    showType varchar(20) NULL,
    accreditRemark varchar(200) NULL,
    accreditValue varchar(200) NULL
)
GO

-- ModifyData.DynamicTableInsert/Update: tables made by the information-search import (CREATE TABLE text kept)
CREATE TABLE DynamicTable (
    PkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TableName varchar(255) NULL,
    CreateTable varchar(6000) NULL
)
GO

-- applications for an account (DataAccess.Model.UserApply, UserApply* procedures)
CREATE TABLE UserApply (
    PkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    UnitType int NULL,
    UnitName varchar(150) NULL,
    IBE varchar(150) NULL,
    UserName varchar(20) NULL,
    Password varchar(18) NULL,
    Province varchar(150) NULL,
    City varchar(150) NULL,
    County varchar(150) NULL,
    Phone varchar(50) NULL,
    Email varchar(80) NULL,
    Memo ntext NULL,
    AllowSendSms bit NULL,
    AllowSmsRemind bit NULL
)
GO

-- the SMS gateway account of SmSSend.aspx (GetSMSServer, row Sid 1)
CREATE TABLE SMSServer (
    Sid int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ServerName varchar(100) NULL,
    ServerPwd varchar(100) NULL,
    UpHost varchar(100) NULL,
    UpPort int NULL,
    DownHost varchar(100) NULL,
    DownPort int NULL,
    SendNumber int NULL
)
GO

-- ModifyData.unitInfo binds it by position (UpDateUnitInfo)
CREATE TABLE unitInfo (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    siteName varchar(100) NULL,
    siteUrl varchar(100) NULL,
    unitName varchar(100) NULL,
    unitAddress varchar(100) NULL,
    Phone varchar(100) NULL,
    mailName varchar(100) NULL,
    mail varchar(100) NULL,
    copyright varchar(100) NULL,
    version varchar(100) NULL,
    versionId varchar(100) NULL
)
GO

-- one row; each column is the Common.Config setting of the same name
CREATE TABLE siteBasicProperty (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    keyword varchar(200) NULL,
    description varchar(200) NULL,
    pageSize int NULL,
    outputCacheTime int NULL,
    newsOpenMode int NULL,
    showNewHours int NULL,
    showHotClick int NULL,
    newsDefaultClick int NULL,
    shareNewsUrl varchar(100) NULL,
    shareNewsLayoutTemplateID int NULL
)
GO

-- intranet address ranges: ip1..ip2 as ConvertString.stringToIp gives them; column 5 is not bound by ModifyData.LockIp
CREATE TABLE lockIp (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ip1 float NULL,
    ip2 float NULL,
    sip1 varchar(50) NULL,
    sip2 varchar(50) NULL,
    column5 varchar(50) NULL,
    ipString1 varchar(100) NULL,
    ipString2 varchar(100) NULL
)
GO

CREATE TABLE SensitiveWords (
    pkId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ID varchar(50) NULL,
    Level int NULL,
    Word nvarchar(100) NULL
)
GO

CREATE TABLE ColumnList (
    BigClassID int NOT NULL PRIMARY KEY,
    MenuID int NULL,
    ChannelID int NULL
)
GO

CREATE TABLE CymeVo (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Title nvarchar(200) NULL,
    UserID int NULL,
    BigClassID int NULL,
    FileName nvarchar(200) NULL,
    FileExtension varchar(20) NULL,
    JoinTime datetime NULL,
    Memo nvarchar(1000) NULL,
    IsOver int NULL DEFAULT (0),
    Users nvarchar(max) NULL
)
GO

-- the articles with their text and their editor's names, as the editor's lists query and search them
CREATE VIEW v_news AS
SELECT n.*, c.content, u.userName, u.fullName
FROM news n LEFT JOIN newsContent c ON c.newsid = n.pkId LEFT JOIN users u ON u.pkId = n.usersId
GO

-- the download module (Module/download) names the files' list ResourceList and their clicks ResourceClick
-- ("ResourceList.pkId = ResourceClick.ResourceId and DownloadSpecialId=N"): both are DownloadFile
CREATE VIEW ResourceList AS SELECT * FROM DownloadFile
GO

CREATE VIEW ResourceClick AS SELECT pkId AS ResourceId, click FROM DownloadFile
GO

CREATE PROCEDURE UpdateSitePara
    @ptype nvarchar(20), @pcode nvarchar(20), @pvalue nvarchar(50), @pseq int, @pnote nvarchar(50)
AS
IF EXISTS (SELECT * FROM sitePara WHERE ptype = @ptype AND pcode = @pcode)
    UPDATE sitePara SET pvalue = @pvalue, pseq = @pseq, pnote = @pnote WHERE ptype = @ptype AND pcode = @pcode
ELSE
    INSERT INTO sitePara (ptype, pcode, pvalue, pseq, pnote) VALUES (@ptype, @pcode, @pvalue, @pseq, @pnote)
GO

CREATE PROCEDURE InsertAspProperty
    @pkId int, @url varchar(100), @space int, @usedImagesSpace float, @usedBackupSpace float, @usedSpace float, @buildByAsp varchar(200)
AS
INSERT INTO AspProperty (url, space, usedImagesSpace, usedBackupSpace, usedSpace, buildByAsp)
    VALUES (@url, @space, @usedImagesSpace, @usedBackupSpace, @usedSpace, @buildByAsp)
GO

CREATE PROCEDURE UpdateAspProperty
    @pkId int, @url varchar(100), @space int, @usedImagesSpace float, @usedBackupSpace float, @usedSpace float, @buildByAsp varchar(200)
AS
UPDATE AspProperty SET url = @url, space = @space, usedImagesSpace = @usedImagesSpace, usedBackupSpace = @usedBackupSpace,
    usedSpace = @usedSpace, buildByAsp = @buildByAsp
WHERE pkId = @pkId
GO

CREATE PROCEDURE UpDateStat
AS
DECLARE @today datetime
SET @today = CONVERT(varchar(10), GETDATE(), 120)
IF EXISTS (SELECT * FROM Stat WHERE statDate = @today)
    UPDATE Stat SET dayCount = dayCount + 1 WHERE statDate = @today
ELSE
    INSERT INTO Stat (statDate, dayCount) VALUES (@today, 1)
GO

-- the visit counters (Module/visitorsSessions, Module/CurrentFlow) read the first cell as the total
CREATE PROCEDURE GetStat
AS
SELECT (SELECT SUM(dayCount) FROM Stat) AS totalCount, statDate, dayCount FROM Stat ORDER BY statDate DESC
GO

-- the editor's login: records this login (the previous one moves to logIp/logTime) and returns the user's row
CREATE PROCEDURE GetUsersByNameAndPassword
    @userName varchar(100), @password varchar(100), @loginIp varchar(100)
AS
UPDATE users SET logIp = loginIp, logTime = loginTime, loginIp = @loginIp, loginNum = ISNULL(loginNum, 0) + 1, loginTime = GETDATE()
WHERE userName = @userName AND password = @password
SELECT * FROM users WHERE userName = @userName AND password = @password
GO

CREATE PROCEDURE GetModuleAssignByusersId
    @usersId int
AS
SELECT * FROM ModuleAssign WHERE usersId = @usersId
GO

CREATE PROCEDURE GetGroupAssignByGroupId
    @groupId int
AS
SELECT * FROM GroupAssign WHERE groupId = @groupId
GO

CREATE PROCEDURE GetMenuByPkIdAndGradeId
    @pkId int, @gradeId int
AS
SELECT * FROM menu WHERE pkId = @pkId AND gradeId <= @gradeId
GO

CREATE PROCEDURE GetTemplateByMenuId
    @menuId int
AS
SELECT m.pkId AS menuId, m.name AS menuName, m.bigClassId, b.templateId, t.code AS templateCode, t.name AS templateName
FROM menu m, bigClass b, template t
WHERE m.pkId = @menuId AND m.bigClassId = b.pkId AND b.templateId = t.pkId
GO

CREATE PROCEDURE QueryLayoutTemplateUsedCount
    @LayoutTemplateId int, @count int OUTPUT
AS
SELECT @count = COUNT(*) FROM menu WHERE layoutTemplateId = @LayoutTemplateId
GO
