-- Record store of the vd-rest stand-ins (stubs/services/vd-rest: Distributions.svc, the distributed-IP
-- service; Proxy/Proxysrv.svc, the image/video proxy). Loads on its own:
--   mariadb -uroot --socket=.run/mysqld.sock < stubs/services/App_Data/dist.sql
CREATE DATABASE IF NOT EXISTS STUBS CHARACTER SET utf8mb4;
USE STUBS;

-- the IPs Distributions.svc hands out (IP = host[:port] after "http://"; MODULE_ID = the function served, '' = any)
-- with their counters: uses (GetDistributedIP) and reported outcomes (UpdateDistIP)
CREATE TABLE IF NOT EXISTS DIST_IP (
  IP_ID INT AUTO_INCREMENT PRIMARY KEY, IP VARCHAR(200) NOT NULL, MODULE_ID VARCHAR(20) NOT NULL DEFAULT '',
  IS_ACTIVE TINYINT NOT NULL DEFAULT 1, TOT_OF_USED INT NOT NULL DEFAULT 0, NO_SUCCESS INT NOT NULL DEFAULT 0,
  NO_FAILED INT NOT NULL DEFAULT 0, LAST_RUN DATETIME);
-- on a fresh start, this host (run.sh's HTTP port) serves every function
INSERT INTO DIST_IP (IP, MODULE_ID) SELECT '127.0.0.1:8088', '' FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM DIST_IP);

-- the EXIF fields the proxy reports (PhotoObjByUrlMeta) for a picture's URL
CREATE TABLE IF NOT EXISTS DIST_PHOTO_META (
  URL VARCHAR(700) NOT NULL PRIMARY KEY, ARTIST VARCHAR(200), COPYRIGHT VARCHAR(200), EXIF_OFFSET VARCHAR(50),
  IMAGE_DESCRIPTION VARCHAR(500), MAKE VARCHAR(200), XP_AUTHOR VARCHAR(200), XP_COMMENT VARCHAR(500),
  XP_KEYWORDS VARCHAR(500), XP_SUBJECT VARCHAR(200), XP_TITLE VARCHAR(200));

-- the archives the proxy made of the videos it fetched (VideoObjByUrl), served until the client DELETEs them
CREATE TABLE IF NOT EXISTS DIST_VIDEO_FILE (
  FILE_ID BIGINT AUTO_INCREMENT PRIMARY KEY, TOKEN VARCHAR(40) NOT NULL UNIQUE, NAME VARCHAR(200), SOURCE_URL VARCHAR(1000),
  BODY LONGBLOB, CREATED_AT DATETIME DEFAULT CURRENT_TIMESTAMP, DELETED_AT DATETIME);
