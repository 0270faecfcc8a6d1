-- Record store of the Solr stand-ins (stubs/services/Solr.ashx: the Solr server;
-- stubs/services/SolrDataInsert.ashx: the Solr insert service). Loads on its own:
--   mariadb -uroot --socket=.run/mysqld.sock < stubs/services/App_Data/solr.sql
CREATE DATABASE IF NOT EXISTS STUBS CHARACTER SET utf8mb4;
USE STUBS;

-- the cores the Solr stand-in serves, each with its unique-key field (as in a Solr schema)
CREATE TABLE IF NOT EXISTS SOLR_CORE (
  CORE VARCHAR(100) NOT NULL PRIMARY KEY,
  UNIQUE_KEY_FIELD VARCHAR(100) NOT NULL);
-- news: documents of midaLor.Classes.Solr.Model.SolrRequest (key UNIQUEID; SOLR_INDEXES INDEX_URL
-- and the HADOOP_UNIQUEID look-up); people: documents of Model.SolrNews (key DOCNO)
INSERT IGNORE INTO SOLR_CORE (CORE, UNIQUE_KEY_FIELD) VALUES ('news', 'UNIQUEID'), ('people', 'DOCNO');

-- the documents, one row per core and unique key; BODY is the document as JSON
CREATE TABLE IF NOT EXISTS SOLR_DOC (
  DOC_ID BIGINT AUTO_INCREMENT PRIMARY KEY,
  CORE VARCHAR(100) NOT NULL,
  UNIQUE_KEY VARCHAR(255) CHARACTER SET utf8mb4 COLLATE utf8mb4_bin NOT NULL,
  BODY LONGTEXT NOT NULL CHECK (JSON_VALID(BODY)),
  CREATED_AT DATETIME DEFAULT CURRENT_TIMESTAMP,
  UPDATED_AT DATETIME DEFAULT CURRENT_TIMESTAMP,
  UNIQUE KEY UX_SOLR_DOC (CORE, UNIQUE_KEY));

-- every request posted to the insert service, as received
CREATE TABLE IF NOT EXISTS SOLR_INSERT (
  REQUEST_ID BIGINT AUTO_INCREMENT PRIMARY KEY,
  AUTO_ID VARCHAR(50), FUNCTION_ID VARCHAR(50), QUEUE_ID VARCHAR(50), SM_TYPE VARCHAR(20),
  RECORDS INT NOT NULL DEFAULT 0,
  BODY LONGTEXT NOT NULL,
  RECEIVED_AT DATETIME DEFAULT CURRENT_TIMESTAMP);
