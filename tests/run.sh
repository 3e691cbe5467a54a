#!/bin/bash
# Serves a fresh copy of the guestbook with a new database on a loopback port and drives it with curl as a browser
# would: GET, then postbacks carrying __VIEWSTATE and __EVENTVALIDATION. Ends with "N passed, N failed".
cd "$(dirname "$0")/.."
T=$(mktemp -d)
cp -rL src "$T/site" && rm -f "$T/site/App_Data/"*.db
export SITE=$T/site PORT=${TEST_PORT:-8181}
./start > "$T/start.log" 2>&1 &
SERVER=$!
trap 'kill $SERVER; wait $SERVER; rm -rf "$T"' EXIT
U=http://127.0.0.1:$PORT/Guestbook
DB=$T/site/App_Data/guestbook.db
for i in $(seq 120); do curl -sf -o /dev/null "$U/Default.aspx" && break; sleep 1; done
passed=0 failed=0

check() { # name, then an extended pattern the page must hold; !pattern: must not hold
    if [ "${2:0:1}" = "!" ]; then ! grep -qzE -- "${2:1}" <<< "$PAGE"; else grep -qzE -- "$2" <<< "$PAGE"; fi \
        && passed=$((passed + 1)) || { failed=$((failed + 1)); echo "FAIL: $1"; }
}
browse() { # a new browser, with its own cookies
    JAR=$(mktemp -p "$T")
}
get() {
    PAGE=$(curl -sL -b "$JAR" -c "$JAR" "$U/$1")
    URL=$U/$1
}
field() {
    grep -o "name=\"$1\"[^>]*value=\"[^\"]*\"" <<< "$PAGE" | sed 's/.*value="//; s/"$//'
}
post() { # the form of the page last read, with these fields
    local args=() f
    for f in __VIEWSTATE __EVENTVALIDATION HdnCateID HdnGID; do args+=(--data-urlencode "$f=$(field $f)"); done
    for f in "$@"; do args+=(--data-urlencode "$f"); done
    PAGE=$(curl -sL -b "$JAR" -c "$JAR" "$URL" "${args[@]}")
}
submit() { # the form of page $1 with the code read off its image, again while the read is wrong
    for i in 1 2 3 4 5; do
        get "$1"
        curl -s -b "$JAR" -c "$JAR" -o "$T/code.png" "$U/../Common/ValidateCode.ashx"
        CODE=$(tesseract "$T/code.png" - --psm 7 -c tessedit_char_whitelist=0123456789 2> /dev/null)
        post "TxtValidateCode=$CODE" "${@:2}"
        grep -q 验证码不正确 <<< "$PAGE" || break
    done
}

sqlite3 "$DB" "insert into UserInfo (UserName) values ('alice');
    with recursive n(i) as (select 1 union all select i + 1 from n where i < 12)
    insert into GuestBook (CateID, ParentID, UserID, Title, GDate) select 1 + i % 2, 0, 0, 'msg' || i, datetime('now') from n;
    with recursive n(i) as (select 1 union all select i + 1 from n where i < 21)
    insert into GuestBook (CateID, ParentID, UserID, TContent, GDate) select 2, 1, 1, 'reply' || i, datetime('now') from n;
    update GuestBook set Title = 'O&#39;Neil says hi' where GID = 5;"
browse

get Default.aspx
check "list: all categories" '当前分类：</b>全部留言'
check "list: page 1 chosen in the drop-down" 'selected="selected" value="1"'
check "list: newest first, 10 a page" "$(seq -s '.*' -f 'GID=%g"' 12 -1 3)"
check "list: replies left out" 'Allnum">12<'
check "list: category name through GetCate" 'msg11</a></td><td>会员留言'
get Default.aspx?CurrentPage=2
check "list: page 2" 'GID=2".*GID=1".*Currentpage=2&CateID=0>下一页'
check "list: page 2 holds no page 1" '!GID=3"'

get Default.aspx?CateID=2
check "category: its name" '当前分类：</b>会员留言'
check "category: its messages only" 'Allnum">6<'
check "category: the post form is fixed to it" 'LblCateName">会员留言<'

get Default.aspx
post __EVENTTARGET=DropDownList1 DropDownList1=2
check "page drop-down: goes to page 2" 'Nowpage">2<'

get Default.aspx
post Button1=搜索 "txtName=O'Neil"
check "search: by title words with a quote" 'GID=5">O&#39;Neil says hi</a>.*Allnum">1<'
get "Default.aspx?Currentpage=0&CateID=0"
post Button1=搜索 txtID=7
check "search: by ID, after the all view's 首页 link" 'GID=7".*Allnum">1<'
get Default.aspx?CateID=1
post Button1=搜索 txtID=7
check "search: inside the category only" 'Allnum">0<'
sqlite3 "$DB" "insert into GuestBook (CateID, ParentID, UserID, Title, GDate) select 1, 0, 0, 'more', datetime('now') from GuestBook where GID <= 10"
get Default.aspx?CurrentPage=3
post Button1=搜索 txtName=msg DropDownList1=3
check "search: from page 3, a result of 2 pages shows its last" 'GID=1".*Allnum">11<'

get GuestShow.aspx?GID=1
check "read: the message" '<h4>msg1</h4>'
check "read: replies with their authors" 'reply1</p>.*作者：alice'
get "GuestShow.aspx?GID=1&p=2"
check "read: second page of replies" 'reply20</p>.*reply21</p>.*第2/2页'
get GuestShow.aspx?GID=abc
check "read: GID not a number" '留言ID不正确！'
get GuestShow.aspx?GID=999
check "read: GID not stored" '留言信息不存在！'

browse
get Default.aspx
post EBtnSubmit2=发表留言 DDLCate=1 TxtTTitle=uncoded TxtValidateCode=1234
check "post: no code fetched" '验证码无效'
get Default.aspx
curl -s -b "$JAR" -c "$JAR" -o /dev/null "$U/../Common/ValidateCode.ashx"
post EBtnSubmit2=发表留言 DDLCate=1 TxtTTitle=miscoded TxtValidateCode=abcd
check "post: wrong code" '验证码不正确'
submit Default.aspx EBtnSubmit2=发表留言 DDLCate=1 "TxtTTitle=<b>bold</b> news" TxtTContent=hi
check "post: listed in the chosen category, HTML as text" '当前分类：</b>留言建议.*&lt;b&gt;bold&lt;/b&gt; news'
check "post: nothing stored for a wrong or missing code" '!uncoded|miscoded'
PAGE=$(sqlite3 "$DB" "select '[' || IP || ']' from GuestBook where TContent = 'hi'")
check "post: stored with the poster's IP" '\[127\.0\.0\.1\]'
get Default.aspx
post EBtnSubmit2=发表留言 DDLCate=1 TxtTTitle=reused "TxtValidateCode=$CODE"
check "post: a used code is refused" '验证码无效'
submit Default.aspx?CateID=2 EBtnSubmit2=发表留言 TxtTTitle=members
check "post: a guest is sent to sign in where NeedLog is 1" "location.href='/User/Login.aspx'"
submit GuestShow.aspx?GID=2 Button1=发表回复 TxtContents=guest
check "reply: a guest is refused" '登陆后才能发表留言'
get ../User/Login.aspx
post BtnLogin=登录 TxtUserName=bob
check "sign-in: back to the guestbook" '当前分类：</b>全部留言'
submit Default.aspx?CateID=2 EBtnSubmit2=发表留言 TxtTTitle=members
check "post: a signed-in user posts where NeedLog is 1" '当前分类：</b>会员留言.*>members</a>'
submit GuestShow.aspx?GID=2 Button1=发表回复 TxtContents=answer
check "reply: shown with its author" 'answer</p>.*作者：bob'
get GuestShow.aspx?GID=2
post Button1=发表回复 TxtContents=again "TxtValidateCode=$CODE"
check "reply: a used code is refused" '验证码无效'
sed -i 's/"OpenMessage" value="0"/"OpenMessage" value="1"/' "$SITE/Web.config"
for i in $(seq 30); do grep -q "Change: Web.config" "$T/start.log" && break; sleep 1; done
browse
submit Default.aspx EBtnSubmit2=发表留言 DDLCate=1 TxtTTitle=open
check "post: a guest is sent to sign in from the all view where OpenMessage is 1" "location.href='/User/Login.aspx'"

echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
