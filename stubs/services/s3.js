// Stand-in for the game's Amazon S3 bucket: s3rver on 127.0.0.1:4568, path-style, checking V2 signatures made with the game's key pair.
const path = require('path');
const S3rver = require('s3rver');
const AWSAccount = require('s3rver/lib/models/account');

const ACCESS_KEY_ID = 'YOUR_AWS_ACCESS_KEY_ID';
const SECRET_ACCESS_KEY = 'YOUR_AWS_SECRET_ACCESS_KEY';
const BUCKET = 'example-content-bucket';

AWSAccount.DUMMY_ACCOUNT.createKeyPair(ACCESS_KEY_ID, SECRET_ACCESS_KEY);

new S3rver({
  address: '127.0.0.1',
  port: 4568,
  directory: path.join(__dirname, 'run', 's3'),
  vhostBuckets: false,
  silent: false,
  configureBuckets: [{ name: BUCKET }],
}).run((err, { address, port } = {}) => {
  if (err) {
    console.error(err);
    process.exit(1);
  }
  console.log(`s3rver listening on ${address}:${port}, bucket ${BUCKET}`);
});
