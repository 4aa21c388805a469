#!/usr/bin/env bash
# Installs what MusicCloud needs, builds it and starts, in the work folder .run/, MariaDB (127.0.0.1:3307),
# the FTP server (127.0.0.1:2121, its public_html served at http://127.0.0.1:8081/), fastcgi-mono-server4
# (127.0.0.1:9000) and nginx with the site at http://127.0.0.1:8080/.  "start.sh stop" stops them.
set -e
root=$(cd "$(dirname "$0")" && pwd)
site=$root/src
work=$root/.run
mkdir -p "$work/tmp" "$work/ftp/public_html/Image" "$work/ftp/public_html/Music"

for pid in "$work"/*.pid; do
    [ -f "$pid" ] && kill "$(cat "$pid")" 2>/dev/null || true
    rm -f "$pid"
done
sleep 2
[ "$1" = stop ] && exit 0

need="mono-complete mono-fastcgi-server4 libmono-microsoft-web-infrastructure1.0-cil nginx mariadb-server python3-pyftpdlib curl"
if ! dpkg -s $need >/dev/null 2>&1; then
    apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q $need
fi

dotnet build "$site/MusicCloud.csproj" -nologo -v q

db="mariadb --socket=$work/mysql.sock -uroot"
fresh=
if [ ! -d "$work/mysql" ]; then
    mariadb-install-db --datadir="$work/mysql" --user=root >"$work/mysql-install.log" 2>&1
    fresh=1
fi
mariadbd --datadir="$work/mysql" --user=root --socket="$work/mysql.sock" --port=3307 --bind-address=127.0.0.1 \
    --skip-name-resolve --pid-file="$work/mysql.pid" --log-error="$work/mysql.log" </dev/null >/dev/null 2>&1 &
for i in $(seq 60); do $db -e "select 1" >/dev/null 2>&1 && break; sleep 1; done
if [ -n "$fresh" ]; then
    $db < "$site/App_Data/music_db.sql"
    $db -e "CREATE USER 'music'@'127.0.0.1' IDENTIFIED BY 'music'; GRANT ALL ON music_db.* TO 'music'@'127.0.0.1';"
fi

/usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p 2121 -u music -P music -d "$work/ftp" -w </dev/null >"$work/ftp.log" 2>&1 &
echo $! >"$work/ftp.pid"
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:9000 </dev/null >"$work/fastcgi.log" 2>&1 &
echo $! >"$work/fastcgi.pid"

cat >"$work/nginx.conf" <<CONF
pid $work/nginx.pid;
error_log $work/nginx.log;
events {}
http {
    include /etc/nginx/mime.types;
    access_log off;
    client_max_body_size 50m;
    client_body_temp_path $work/tmp/body;
    fastcgi_temp_path $work/tmp/fastcgi;
    proxy_temp_path $work/tmp/proxy;
    uwsgi_temp_path $work/tmp/uwsgi;
    scgi_temp_path $work/tmp/scgi;
    server {
        listen 127.0.0.1:8080;
        root $site;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:9000;
        }
    }
    server {
        listen 127.0.0.1:8081;
        root $work/ftp/public_html;
    }
}
CONF
nginx -c "$work/nginx.conf" -p "$work"

for i in $(seq 120); do
    curl -sf -o /dev/null http://127.0.0.1:8080/ && echo "MusicCloud: http://127.0.0.1:8080/" && exit 0
    sleep 2
done
echo "MusicCloud did not answer; see $work/fastcgi.log" >&2
exit 1
