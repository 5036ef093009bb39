#!/usr/bin/env bash
# bash site.sh start: installs what is missing, starts MariaDB, creates the database when absent,
#   builds and serves the site on http://127.0.0.1:8080/ (PORT sets another port).
# bash site.sh test: builds, loads the schema afresh, serves the site on port 8081, runs the tests, stops the site.
set -e
cd "$(dirname "$0")"
root=$(pwd)
mode=${1:-start}
port=${PORT:-8080}
[ "$mode" = test ] && port=8081
run=$root/obj/site-$port

missing=$(for package in mono-complete mono-fastcgi-server4 nginx-light mariadb-server; do
    dpkg -s $package > /dev/null 2>&1 || echo $package; done)
if [ -n "$missing" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing > /dev/null
fi
service mariadb start > /dev/null
mysql -e "CREATE DATABASE IF NOT EXISTS StudentCenter; CREATE USER IF NOT EXISTS studentcenter@localhost IDENTIFIED BY 'studentcenter'; GRANT ALL ON StudentCenter.* TO studentcenter@localhost"
if [ "$mode" = test ] || ! mysql StudentCenter -e "SELECT 1 FROM Person" > /dev/null 2>&1; then
    mysql StudentCenter < db/StudentCenter.sql
fi
dotnet build StudentCenter.csproj -nologo -v q

stop() {
    for file in $run/*.pid; do
        [ -f $file ] || continue
        pid=$(cat $file)
        rm -f $file
        # The next start needs the ports that these free when they are gone
        kill $pid 2> /dev/null && while kill -0 $pid 2> /dev/null; do sleep 0.2; done
    done
}
mkdir -p $run
stop
cat > $run/nginx.conf <<EOF
daemon off;
pid $run/nginx.pid;
error_log $run/nginx.log;
events {}
http {
    include /etc/nginx/mime.types;
    access_log off;
    server {
        listen 127.0.0.1:$port;
        root $root;
        client_max_body_size 4m;
        location ~ /\.|^/(bin|obj|db|tests)/|\.(config|cs|csproj|sql|sh)$ { return 404; }
        location ~ \.aspx$ {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:$((port + 1000));
        }
    }
}
EOF
setsid fastcgi-mono-server4 /applications=/:$root /socket=tcp:127.0.0.1:$((port + 1000)) > $run/fastcgi.log 2>&1 &
echo $! > $run/fastcgi.pid
setsid nginx -c $run/nginx.conf >> $run/nginx.log 2>&1 &
# The first request to a page waits for Mono to compile it
for i in $(seq 60); do
    [ "$(curl -s -o /dev/null -w '%{http_code}' -m 60 http://127.0.0.1:$port/src/PersonPublic.aspx)" = 302 ] && break
    sleep 1
done
echo "Student Center is at http://127.0.0.1:$port/Login.html"

if [ "$mode" = test ]; then
    status=0
    SITE_URL=http://127.0.0.1:$port/ dotnet test tests/StudentCenter.Tests.csproj -nologo || status=$?
    stop
    exit $status
fi
